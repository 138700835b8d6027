/*
 * Carries the user name, password and station used to log in.
 */
namespace BlazorSystem.Shared.DTO.Login
{
	public class LoginRequest
	{
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Station { get; set; }
	}
}
