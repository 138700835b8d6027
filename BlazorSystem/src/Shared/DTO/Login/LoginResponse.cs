/*
 * Holds a user name together with a token and the token's expiry time.
 */
namespace BlazorSystem.Shared.DTO.Login
{
	public class LoginResponse
	{
		public string UserName { get; set; }
		public string Token { get; set; }
		public DateTime ExpireTime { get; set; }
	}
}
