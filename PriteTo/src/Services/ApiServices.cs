/*
 * Client for the backend's GET endpoints: the home link, the menu list, the Play Store link, and
 * saving a device token with notification settings. Each method builds its own HttpClient with a
 * token header and requests a path relative to apiUrl. It deserializes the body with Json.NET only
 * when the status is a success. Network errors, failed statuses and unparsable bodies are
 * swallowed, so callers get null or false instead of an exception.
 */
using Newtonsoft.Json;
using PriteTo.Helpers;
using PriteTo.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PriteTo.Services
{
    public class ApiServices
    {
        /// <summary>
        /// Read once when the type is initialized. The base must end in a slash because paths are
        /// appended directly, as in base plus "api/mobilemenu/gethomeurl".
        /// </summary>
        private static string apiUrl = Environment.GetEnvironmentVariable("PRITETO_API_URL") ?? "https://api-host.example/";
        public static async Task<MobileMenu> GetHomeUrl()
        {
            try
            {
                using HttpClient client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        { "token", "YOUR_API_TOKEN" },
                    }
                };

                var response = await client.GetAsync(apiUrl + "api/mobilemenu/gethomeurl");
                // The body is read before the status check, so an error response is downloaded and
                // then discarded.
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<MobileMenu>(result);
                }
            }
            catch (Exception ex)
            {
            }
            // Reached both on a failed status and after a caught exception, so callers cannot tell
            // the two apart.
            return null;
        }

        public static async Task<List<UrlList>> GetLinks()
        {
            try
            {
                using HttpClient client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        { "token", "YOUR_API_TOKEN" },
                    }
                };

                var response = await client.GetAsync(apiUrl + "api/mobilemenu/getmenulist");
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<UrlList>>(result);
                }
            }
            catch (Exception ex)
            {
                
            }
            return null;
        }
        /// <summary>
        /// The settings are sent as request headers, not as a body. For example, isEnabled true
        /// becomes "1", isSoundEnabled false becomes "False", and timerCount 2 becomes "2".
        /// </summary>
        public static async Task<bool> SaveFCMTokenToServer(string token,bool isEnabled,bool isSoundEnabled,int timerCount )
        {
            try
            {
                using HttpClient client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        {"token", "YOUR_API_TOKEN" },
                        {"devicetoken", token}, {"isnotification",Convert.ToString(Convert.ToInt32(isEnabled))},{ "issound", Convert.ToString(isSoundEnabled)},{ "timer",Convert.ToString(timerCount) }
                    }
                };

                var response = await client.GetAsync(apiUrl + "api/mobilemenu/savedevicetoken");
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    // The body must be a JSON boolean such as true; anything else throws, is
                    // caught, and ends as false.
                    return JsonConvert.DeserializeObject<bool>(result);
                }
            }
            catch (Exception ex)
            {
                
            }
            return false;
        }
        public static async Task<string> PlayStoreUrl()
        {
            try
            {
                using HttpClient client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        { "token", "YOUR_API_TOKEN" },
                    }
                };

                var response = await client.GetAsync(apiUrl + "api/mobilemenu/playstoreurl");
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    // The body must be a JSON string literal with its quotes; an unquoted URL
                    // fails to parse and yields null.
                    return JsonConvert.DeserializeObject<string>(result);
                }
            }
            catch (Exception ex)
            {
                
            }
            return null;
        }
    }
}
