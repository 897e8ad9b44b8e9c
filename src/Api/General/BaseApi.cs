using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Storage;
using RestSharp;

namespace RenlaTo.Platform.SDK.Api.General
{
    /// <summary>
    /// Request plumbing shared by every Api class. The parameter collections belong to the
    /// instance: each method clears them, fills them and sends one request through MakeRequest.
    /// </summary>
    public class BaseApi
    {
        private readonly bool _verifySSLCertificate;
        private readonly Cookie _sessionCookie;
        private object _body;

        public BaseApi(string basePath, string accessToken, bool verifySSLCertificate, Cookie sessionCookie)
        {
            Configuration = new Configuration { BasePath = basePath, AccessToken = accessToken };
            _verifySSLCertificate = verifySSLCertificate;
            _sessionCookie = sessionCookie;
        }

        public Configuration Configuration { get; set; }

        protected Dictionary<string, string> PathParams { get; } = new Dictionary<string, string>();

        protected List<KeyValuePair<string, string>> QueryParams { get; } = new List<KeyValuePair<string, string>>();

        protected Dictionary<string, string> FormParams { get; } = new Dictionary<string, string>();

        protected Dictionary<string, FileParameter> FileParams { get; } = new Dictionary<string, FileParameter>();

        /// <summary>
        /// With "multipart/form-data" the form fields go as multipart even when no file is sent;
        /// otherwise form fields alone go url-encoded.
        /// </summary>
        protected string[] HttpContentTypes { get; set; } = { "application/json" };

        protected void ClearParams()
        {
            PathParams.Clear();
            QueryParams.Clear();
            FormParams.Clear();
            FileParams.Clear();
            _body = null;
        }

        /// <summary>
        /// The body is sent as JSON; null sends none.
        /// </summary>
        protected void AddBody(object body)
        {
            _body = body;
        }

        /// <summary>
        /// Every stream goes under the same form field name, keyed by its path.
        /// </summary>
        protected void AddFileParams(List<FileStream> files, string name)
        {
            foreach (var file in files ?? new List<FileStream>())
                FileParams.Add(file.Name, Configuration.ApiClient.ParameterToFile(name, file));
        }

        /// <summary>
        /// Sends one request to Configuration.BasePath with what the collections hold and returns
        /// the reply. A reply with status 0 (no answer) or 400 and above throws an ApiException
        /// carrying that status and the reply body.
        /// </summary>
        protected async Task<RestResponse> MakeRequest(Method method, string name, string endPoint, UserInfo userInfo = null,
            string filter = null, string orderBy = null, int? top = null, int? skip = null, IDictionary<string, string> headers = null)
        {
            var path = endPoint;
            if (!PathParams.ContainsKey("apiVersion") && userInfo?.ApiVersion != null)
                path = path.Replace("{apiVersion}", Uri.EscapeDataString(userInfo.ApiVersion));
            foreach (var pathParam in PathParams)
                path = path.Replace("{" + pathParam.Key + "}", Uri.EscapeDataString(pathParam.Value));

            var request = new RestRequest(path, method);
            foreach (var queryParam in QueryParams)
                request.AddQueryParameter(queryParam.Key, queryParam.Value);
            if (filter != null) request.AddQueryParameter("$filter", filter);
            if (orderBy != null) request.AddQueryParameter("$orderby", orderBy);
            if (top != null) request.AddQueryParameter("$top", top.ToString());
            if (skip != null) request.AddQueryParameter("$skip", skip.ToString());

            if (_body != null)
                request.AddStringBody(JsonConvert.SerializeObject(_body), ContentType.Json);
            foreach (var formParam in FormParams)
                request.AddParameter(formParam.Key, formParam.Value);
            foreach (var file in FileParams.Values)
                request.AddFile(file.Name, file.GetFile, file.FileName, file.ContentType);
            request.AlwaysMultipartFormData = HttpContentTypes.Contains("multipart/form-data");

            if (!string.IsNullOrEmpty(Configuration.AccessToken))
                request.AddHeader("Authorization", "Bearer " + Configuration.AccessToken);
            if (!string.IsNullOrEmpty(userInfo?.AppId))
                request.AddHeader("AppId", userInfo.AppId);
            foreach (var header in headers ?? new Dictionary<string, string>())
                request.AddHeader(header.Key, header.Value);
            if (_sessionCookie != null)
                request.AddCookie(_sessionCookie.Name, _sessionCookie.Value,
                    string.IsNullOrEmpty(_sessionCookie.Path) ? "/" : _sessionCookie.Path,
                    string.IsNullOrEmpty(_sessionCookie.Domain) ? new Uri(Configuration.BasePath).Host : _sessionCookie.Domain);

            var options = new RestClientOptions(Configuration.BasePath);
            if (!_verifySSLCertificate)
                options.RemoteCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            using var client = new RestClient(options);
            var response = await client.ExecuteAsync(request).ConfigureAwait(false);

            var status = (int)response.StatusCode;
            if (status == 0 || status >= 400)
                throw new ApiException(status,
                    $"Error calling {name}: {(!string.IsNullOrEmpty(response.Content) ? response.Content : status == 0 ? response.ErrorMessage : $"{status} {response.StatusDescription}")}",
                    response.Content);
            return response;
        }

        /// <summary>
        /// The reply body as a file, named by its Content-Disposition header.
        /// </summary>
        protected FileResponseViewModel GetFileResponse(RestResponse response)
        {
            var disposition = response.ContentHeaders?
                .FirstOrDefault(header => string.Equals(header.Name, "Content-Disposition", StringComparison.OrdinalIgnoreCase))?.Value;
            var parsed = disposition == null ? null : ContentDispositionHeaderValue.Parse(disposition);
            return new FileResponseViewModel
            {
                Stream = WriteByteArrayToStream(response.RawBytes),
                FileName = parsed?.FileNameStar ?? parsed?.FileName?.Trim('"')
            };
        }

        /// <summary>
        /// A file from base64 text; empty text gives null.
        /// </summary>
        protected FileResponseViewModel GetFileResponseFromByteArray(string base64Text, string fileName)
        {
            if (string.IsNullOrEmpty(base64Text))
                return null;
            return new FileResponseViewModel { Stream = WriteByteArrayToStream(Convert.FromBase64String(base64Text)), FileName = fileName };
        }

        protected MemoryStream WriteByteArrayToStream(byte[] bytes)
        {
            return new MemoryStream(bytes ?? Array.Empty<byte>());
        }
    }
}
