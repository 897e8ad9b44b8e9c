// For the helper files written without using lines (StorageMethods and the Lighthouse helpers).
global using System;
global using System.IO;
global using System.Threading.Tasks;
global using Newtonsoft.Json;
global using RenlaTo.Platform.SDK.Api.Lighthouse.Functions;
global using RenlaTo.Platform.SDK.Api.Server;
global using RenlaTo.Platform.SDK.HelperMethods.General;
global using RenlaTo.Platform.SDK.Model.General.Auth;
global using RenlaTo.Platform.SDK.Model.Server.Storage;
