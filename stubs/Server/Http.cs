// Part of the stand-in for the platform's services: reading requests and writing answers.
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.JsonPatch.Exceptions;
using Microsoft.AspNetCore.JsonPatch.Operations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.StandIn;

public static class Http
{
    /// <summary>
    /// Answers with the value as JSON written by Newtonsoft.Json, the serializer the library reads
    /// with.
    /// </summary>
    public static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");

    public static IResult Invalid(params string[] reasons) =>
        Results.Text(JsonConvert.SerializeObject(new { message = "Invalid arguments to the API", serviceErrors = reasons }),
            "application/json", statusCode: 400);

    public static IResult NotFound(string what) =>
        Results.Text(JsonConvert.SerializeObject(new { message = what + " was not found" }), "application/json", statusCode: 404);

    /// <summary>
    /// The record as JSON, or 404 when there is none.
    /// </summary>
    public static IResult Found(object value, string what) => value == null ? NotFound(what) : Json(value);

    public static IResult File(StoredFile file) => Results.File(file.Bytes, "application/octet-stream", file.Name);

    public static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The request's form fields and files; none when it has no form content.
    /// </summary>
    public static async Task<IFormCollection> Form(HttpRequest request) =>
        request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;

    public static async Task<T> Body<T>(HttpRequest request)
    {
        using var reader = new StreamReader(request.Body);
        return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
    }

    /// <summary>
    /// The same data in another shape, matched by property name.
    /// </summary>
    public static T Convert<T>(object value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));

    /// <summary>
    /// The reasons the model's validation attributes refuse it; none when it is valid.
    /// </summary>
    public static string[] Validate(object model)
    {
        if (model == null)
            return new[] { "A body is required." };
        var results = new List<ValidationResult>();
        Validator.TryValidateObject(model, new ValidationContext(model), results, true);
        return results.Select(result => result.ErrorMessage).ToArray();
    }

    /// <summary>
    /// One page of the items: $filter of the form Field eq 'value' (a quote doubled inside the
    /// value), then $skip and $top.
    /// </summary>
    public static IResult Page<T>(IEnumerable<T> items, HttpRequest request)
    {
        var filter = request.Query["$filter"].ToString();
        if (!string.IsNullOrEmpty(filter))
        {
            var match = Regex.Match(filter, @"^\s*(\w+)\s+eq\s+'((?:[^']|'')*)'\s*$");
            if (!match.Success)
                return Invalid($"The filter {filter} is not of the form Field eq 'value'.");
            var field = match.Groups[1].Value;
            var value = match.Groups[2].Value.Replace("''", "'");
            items = items.Where(item =>
                Same(JObject.FromObject(item).GetValue(field, StringComparison.OrdinalIgnoreCase)?.ToString(), value)).ToList();
        }
        var all = items.ToList();
        var skip = int.TryParse(request.Query["$skip"], out var s) ? s : 0;
        var top = int.TryParse(request.Query["$top"], out var t) ? t : all.Count;
        return Json(new PaginatedList<T>
        {
            PageNumber = top == 0 ? 0 : skip / top,
            PageSize = top,
            TotalCount = all.Count,
            Items = all.Skip(skip).Take(top).ToList()
        });
    }

    /// <summary>
    /// A one-item page, as the routes that look one record up by id answer.
    /// </summary>
    public static IResult One<T>(T item, string what) =>
        item == null ? NotFound(what) : Json(new PaginatedList<T> { PageNumber = 0, PageSize = 1, TotalCount = 1, Items = new List<T> { item } });

    /// <summary>
    /// Applies the body's JSON Patch operations to the record; the answer has no body.
    /// </summary>
    public static async Task<IResult> Patch(object record, HttpRequest request, string what)
    {
        if (record == null)
            return NotFound(what);
        var operations = await Body<List<Operation>>(request) ?? new List<Operation>();
        try
        {
            new JsonPatchDocument(operations, new DefaultContractResolver()).ApplyTo(record);
        }
        catch (JsonPatchException e)
        {
            return Invalid(e.Message);
        }
        return Results.Ok();
    }
}
