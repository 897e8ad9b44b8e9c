/*
 * Posts an email to the Emails send route. The message JSON goes into the EmailMessageJson form
 * field, the attachment streams are added as files named Files, and an optional accountName goes
 * into the query string. The reply comes back as the status code, the headers and an
 * EmailViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RestSharp;
using System.IO;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Emails;
using System.Net;

namespace RenlaTo.Platform.SDK.Api.Server
{
    public class EmailsApi : BaseApi
    {
        public EmailsApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam) { }

        public async System.Threading.Tasks.Task<ApiResponse<EmailViewModel>> Send(UserInfo userInfo, String emailMessageJson, List<FileStream> attachmentsList, String accountName = null)
        {
            // userInfo must not be null, since its ApiVersion is read first; a null version fails
            // with a 400 ApiException before any request is built.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling EmailsApi->Send");

            // create path and map variables
            String path = "/api/v{apiVersion}/Emails/send";
            ClearParams();
            if (accountName != null)
                QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "accountName", accountName)); // query parameter
            if (emailMessageJson != null)
                FormParams.Add("EmailMessageJson", Configuration.ApiClient.ParameterToString(emailMessageJson)); // form parameter
            AddFileParams(attachmentsList, "Files");

            // make the HTTP request
            RestResponse response = await MakeRequest(Method.Post, "Send", path, userInfo);

            // Headers with the same name merge into one entry with comma-joined values, so two
            // headers valued "a" and "b" give "a,b".
            return new ApiResponse<EmailViewModel>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<EmailViewModel>(response.Content));
        }
    }
}
