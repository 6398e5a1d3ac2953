/*
 * Plain class with four string properties, apparently holding an OAuth-style access token
 * response.
 */
using System.Web;

namespace Talberen.Composer
{
	public class AdmAccessToken
	{
		public string access_token { get; set; }
		public string token_type { get; set; }
		public string expires_in { get; set; }
		public string scope { get; set; }
	}
}
