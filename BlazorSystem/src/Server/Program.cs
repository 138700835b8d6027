/*
 * Builds and runs the web host from the program's own directory, with Startup as its setup.
 * ConfigureServices calls ServerStart.Start before MVC is added, so the stores and services are
 * wired before any request is served. MVC then serialises with a default contract resolver.
 */
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Serialization;

namespace BlazorSystem.Server
{
    public class Program
    {
        public static void Main(string[] args)
        {
            BuildWebHost(args).Run();
        }

        /// <summary>
        /// Settings come from appsettings.json beside the program and from the command line
        /// (for example --urls http://127.0.0.1:5100 --Database:Port 3306).
        /// </summary>
        public static IWebHost BuildWebHost(string[] args)
        {
            var builder = WebHost.CreateDefaultBuilder(args)
                .UseContentRoot(AppDomain.CurrentDomain.BaseDirectory)
                .UseStartup<Startup>();
            // The appsettings.json "Urls" value is used only when no server URL came from the
            // default sources, such as --urls. Because the file is not marked optional, a missing
            // file throws here.
            if (string.IsNullOrEmpty(builder.GetSetting(WebHostDefaults.ServerUrlsKey)))
            {
                var settings = new ConfigurationBuilder().SetBasePath(AppDomain.CurrentDomain.BaseDirectory).AddJsonFile("appsettings.json").Build();
                builder.UseUrls(settings["Urls"]);
            }
            return builder.Build();
        }
    }

    public class Startup
    {
        private readonly IConfiguration configuration;

        public Startup(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public void ConfigureServices(IServiceCollection services)
        {
            // Runs once, while services are being configured, with the configuration the host has
            // built.
            ServerStart.Start(configuration);
            // Property names and dictionary keys travel as the shared types spell them.
            services.AddMvc().AddJsonOptions(options => options.SerializerSettings.ContractResolver = new DefaultContractResolver());
        }

        public void Configure(IApplicationBuilder app)
        {
            app.UseMvc();
        }
    }
}
