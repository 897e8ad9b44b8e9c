/*
 * Declares an internal type with only an empty constructor; unlike the other API classes, it does
 * not derive from BaseApi.
 */
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;
using RestSharp;
using Newtonsoft.Json;

namespace RenlaTo.Platform.SDK.Api.Lighthouse.Functions
{
    internal class PDFDocumentsApi
    {
        /// <summary>
        /// Takes no base path, token or cookie, and stores nothing.
        /// </summary>
        public PDFDocumentsApi()
        {
            
        }        
    }
}
