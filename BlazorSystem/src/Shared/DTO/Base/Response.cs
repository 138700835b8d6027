/*
 * Generic reply wrapper: status stays -1 until Ok sets it to 0 and stores the result.
 */
namespace BlazorSystem.Shared.DTO.Base
{
	public class Response<T>
	{
		public int status { get; set; } = -1;
		public string message { get; set; } = "";
		public T result { get; set; }
		public void Ok(T data)
		{
			status = 0;
			result = data;
		}
	}
}
