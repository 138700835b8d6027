/*
 * Parses text descriptions of models and services into display objects. ModelInfo reads one
 * slash-separated entry of the ModelList format, with painter and viewer flags as fourth and fifth
 * fields; ServiceInfo reads a fragment of XML elements. Both list builders split on commas, keep
 * empty pieces, and swallow parse failures, leaving defaults in place.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using LANVONEX;

namespace BlazorSystem.Shared.Models
{
    public class ModelInfo
    {
        public ModelInfo(string modelstr)
        {
            string name = string.Empty;
            string description = string.Empty;
            decimal pricerate = 0;
            // If a conversion throws, values read before it are kept. Example: "m/desc/x" keeps
            // "m" and "desc" if converting "x" throws, with rate 0 and both flags false.
            try
            {
                if (!string.IsNullOrEmpty(modelstr))
                {
                    var fields=modelstr.Split('/');
                    if(fields.Length>0)name = fields[0].Trim('\r').Trim('\n').Trim('\r');
                    if (fields.Length > 1) description = fields[1].Trim('\r').Trim('\n').Trim('\r');
                    if (fields.Length > 2) pricerate = 工.转.ToDecimal(fields[2]);
                    if (fields.Length > 3) IsPainter = 工.转.ToBool(fields[3]);
                    if (fields.Length > 4) IsViewer = 工.转.ToBool(fields[4]);
                }
            }
            catch { }
            Name = name;
            Description = description;
            PriceRate = pricerate;
        }
        private string n = string.Empty;
        /// <summary>
        /// Setting null throws, since Trim runs on the value.
        /// </summary>
        public string Name { get { return n; } set { n = value.Trim('\r').Trim('\n').Trim('\r'); } }
        private string d = string.Empty;
        public string Description { get { return d; } set { d = value.Trim('\r').Trim('\n').Trim('\r'); } }

        public bool IsViewer { get; private set; } = false;
        public bool IsPainter { get; private set; } = false;

        public decimal PriceRate { get; private set; } = 0;
        /// <summary>
        /// A rate of zero or less shows a fixed label; otherwise the rate times 1000 with two
        /// decimals and a unit suffix. Example: 0.002 shows "2.00" before the suffix.
        /// </summary>
        public string ShowPrice
        {
            get
            {
                if (PriceRate <= 0) return "免费";
                return (工.转.ToDouble(PriceRate * 1000)).ToString("f2") + "元/1千点";

            }
        }

        /// <summary>
        /// A null input throws inside the try, giving an empty list; an empty piece gives a
        /// ModelInfo with an empty name.
        /// </summary>
        static public List<ModelInfo> GetModelInfoList(string fullmodelstring)
        {
            List<ModelInfo> result = new List<ModelInfo>();
            try
            {
                foreach (var str in fullmodelstring.Split(','))
                {
                    result.Add(new ModelInfo(str));
                }
            }
            catch { }
            return result;
        }
    }

    public class ServiceInfo
    {
        string source = string.Empty;
        public ServiceInfo(string serviceStr)
        {
            source = serviceStr;
            // If the XML fails to load, Name falls back to the whole input string.
            string name = serviceStr;
            string description=string.Empty;
            decimal price = 0;
            bool ispoliticalsafe = false;
            string warning = string.Empty;
            try
            {
                // Wrapping in a root element lets several sibling elements parse; "//" takes the
                // first match at any depth.
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml("<data>"+serviceStr+"</data>");
                name = xmlDoc.SelectSingleNode("//服务名称")?.InnerText??serviceStr;
                description = xmlDoc.SelectSingleNode("//服务介绍")?.InnerText ?? string.Empty;
                // bool.Parse throws on text other than true or false, ignoring case; the catch
                // then skips the warning read, leaving Warning empty while Name and Description
                // keep what was read.
                ispoliticalsafe= bool.Parse(xmlDoc.SelectSingleNode("//政治安全")?.InnerText??"false");
                warning = xmlDoc.SelectSingleNode("//警告")?.InnerText?? string.Empty;
            }
            catch { }
            Name = name;
            Description = description;
            Price = price;
            bIsPoliticalSafe = ispoliticalsafe;
            Warning = warning;
        }
        public string GetSourceString() { return source; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Warning { get; private set; }

        public decimal Price { get; private set; }
        public bool bIsPoliticalSafe { get; private set; } = false;
        /// <summary>
        /// Shows the fixed label only when the flag is false and a description exists, so a string
        /// whose XML fails to load shows none.
        /// </summary>
        public string IsPoliticalSafe
        {
            get
            {
                if (!bIsPoliticalSafe&&!string.IsNullOrEmpty(Description)) return "政治风险";
                return "";
            }
        }


        /// <summary>
        /// Each comma starts a new entry, so a comma inside element text splits one service into
        /// two.
        /// </summary>
        static public List<ServiceInfo> GetServiceInfoList(string servicesString)
        {
            List<ServiceInfo> result = new List<ServiceInfo>();
            try
            {
                foreach (var str in servicesString.Split(','))
                {
                    result.Add(new ServiceInfo(str));
                }
            }
            catch { }
            return result;
        }
    }

}
