// Part of the stand-in for the platform's services: the Lighthouse functions. QR codes are made
// by QRCoder and barcodes read by ZXing.Net from images StbImageSharp decodes. The AI functions
// (MICR, shapes, faces, objects, classification, captions and the text functions) are plain
// stand-ins that answer from the request itself: the image echoed with what its size tells, the
// given labels, the text's own sentences and a small word list, and the seeded geocoding pairs.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using QRCoder;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.ImageAndObjectRecognition;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.NaturalLanguage;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.MapsAndGeography;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.OCR.CodesAndMarks;
using StbImageSharp;
using ZXing;

namespace RenlaTo.Platform.StandIn;

public static class LighthouseRoutes
{
    private static readonly string[] Positive = { "good", "great", "excellent", "happy", "love", "pleased", "thanks", "wonderful", "helpful", "fast" };
    private static readonly string[] Negative = { "bad", "poor", "terrible", "sad", "hate", "angry", "slow", "broken", "late", "awful" };

    public static void Map(RouteGroupBuilder api, State state)
    {
        var run = api.MapGroup("/Run");

        run.MapPost("/createqrcode", async (HttpRequest request) =>
        {
            var data = await Content<DataViewModel>(request);
            if (string.IsNullOrEmpty(data?.Data))
                return Http.Invalid("Data is required.");
            using var qrCode = new QRCodeGenerator().CreateQrCode(data.Data, QRCodeGenerator.ECCLevel.Q, forceUtf8: true);
            return Results.Text(Convert.ToBase64String(new PngByteQRCode(qrCode).GetGraphic(10)));
        });

        run.MapPost("/barcode", async (HttpRequest request) => await WithImage(request, (bytes, image) =>
        {
            var source = new RGBLuminanceSource(image.Data, image.Width, image.Height, RGBLuminanceSource.BitmapFormat.RGBA32);
            var result = new BarcodeReaderGeneric { Options = { TryHarder = true } }.Decode(source)
                ?? new BarcodeReaderGeneric { Options = { PureBarcode = true } }.Decode(source);
            if (result == null)
                return Http.Invalid("No barcode was found in the image.");
            var points = result.ResultPoints?.Length > 0
                ? result.ResultPoints
                : new[] { new ResultPoint(0, 0), new ResultPoint(image.Width, image.Height) };
            var xs = points.Select(p => p.X).ToList();
            var ys = points.Select(p => p.Y).ToList();
            return Http.Json(new ReadBarcodeResponseViewModel
            {
                Text = result.Text,
                Coordinates = Box(xs.Min(), ys.Min(), xs.Max() - xs.Min(), ys.Max() - ys.Min())
            });
        }));

        run.MapPost("/micr", async (HttpRequest request) =>
        {
            var upload = await Upload(request);
            var numbers = Regex.Matches(Encoding.UTF8.GetString(upload ?? Array.Empty<byte>()), @"\d+").Select(m => m.Value).ToList();
            if (numbers.Count < 3)
                return Http.Invalid("No MICR line with routing, account and check numbers was found.");
            return Http.Json(new ReadMICRResponseViewModel
            {
                Result = new RenlaTo.Platform.SDK.Model.Lighthouse.Functions.OCR.CodesAndMarks.Result
                {
                    Routing_Number = numbers[0],
                    Account_Number = numbers[1],
                    Check_Number = numbers[2]
                }
            });
        });

        run.MapPost("/shape-detection", async (HttpRequest request) => await WithImage(request, (bytes, image) =>
            Http.Json(new ImageCoordinateResponseViewModel
            {
                Image = Convert.ToBase64String(bytes),
                Coordinates = new List<Coordinates> { Box(0, 0, image.Width, image.Height) }
            })));

        foreach (var faces in new[] { "/facedetection", "/faceblur" })
            run.MapPost(faces, async (HttpRequest request) => await WithImage(request, (bytes, image) =>
                Http.Json(new ImageCoordinateResponseViewModel { Image = Convert.ToBase64String(bytes), Coordinates = new List<Coordinates>() })));

        run.MapPost("/object_detection", async (HttpRequest request) => await WithImage(request, (bytes, image) =>
            Http.Json(new ObjectCoordinateResponseViewModel
            {
                Image = Convert.ToBase64String(bytes),
                Result = new List<RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.ImageAndObjectRecognition.Result>
                {
                    new() { Name = "image", Confidence = 1, Coordinates = new ObjectCoordinate { x2 = image.Width, y2 = image.Height } }
                }
            })));

        run.MapPost("/image_classification_base64", async (HttpRequest request) =>
        {
            var input = await Content<ImageClassificationViewModel>(request);
            byte[] bytes;
            try
            {
                bytes = Convert.FromBase64String(input?.Image ?? "");
            }
            catch (System.FormatException)
            {
                return Http.Invalid("Image is not base64 text.");
            }
            var labels = Labels(input?.Labels);
            if (Decode(bytes) == null || labels.Length == 0)
                return Http.Invalid("An image and at least one label are required.");
            return Http.Json(Classification(labels.Select(label => (label, 1d))));
        });

        run.MapPost("/image_caption", async (HttpRequest request) => await WithImage(request, (bytes, image) =>
            Http.Json(new TextViewModel { Text = $"An image of {image.Width} by {image.Height} pixels" })));

        run.MapPost("/textsummarizer", async (HttpRequest request) =>
            await WithText(request, text => Http.Json(new SummaryViewModel { Summary = Sentences(text)[0] })));

        run.MapPost("/text-sentiment", async (HttpRequest request) => await WithText(request, text =>
            Http.Json(new SentimentAnalysisResponseViewModel
            {
                Result = Sentences(text).Select((sentence, i) =>
                {
                    var (positive, negative) = Tone(sentence);
                    var sentiment = positive > negative ? "positive" : negative > positive ? "negative" : "neutral";
                    return new RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.NaturalLanguage.Result { Id = i, Text = sentence, Sentiment = sentiment };
                }).ToList()
            })));

        run.MapPost("/emotion", async (HttpRequest request) => await WithText(request, text =>
        {
            var (positive, negative) = Tone(text);
            return Http.Json(positive == negative
                ? new EmotionAnalysisResponseViewModel { Label = "neutral", Score = 1 }
                : new EmotionAnalysisResponseViewModel
                {
                    Label = positive > negative ? "joy" : "sadness",
                    Score = (double)Math.Max(positive, negative) / (positive + negative)
                });
        }));

        run.MapPost("/text_classification", async (HttpRequest request) =>
        {
            var input = await Content<TextClassificationViewModel>(request);
            var labels = Labels(input?.Labels);
            if (string.IsNullOrWhiteSpace(input?.Text) || labels.Length == 0)
                return Http.Invalid("A text and at least one label are required.");
            return Http.Json(Classification(labels.Select(label =>
                (label, 1d + Regex.Matches(input.Text, Regex.Escape(label), RegexOptions.IgnoreCase).Count))));
        });

        run.MapPost("/gecode2address", async (HttpRequest request) =>
        {
            var point = await Content<CoordinateViewModel>(request);
            if (!double.TryParse(point?.Latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                || !double.TryParse(point.Longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
                return Http.Invalid("Latitude and Longitude must be numbers.");
            var pair = state.Geocoding.FirstOrDefault(p =>
                Math.Abs(double.Parse(p.Lat, CultureInfo.InvariantCulture) - lat) < 1e-4
                && Math.Abs(double.Parse(p.Lng, CultureInfo.InvariantCulture) - lng) < 1e-4);
            return pair == null ? Http.NotFound($"An address at {lat}, {lng}") : Http.Json(new TextViewModel { Text = pair.Address });
        });

        run.MapPost("/address2gecode", async (HttpRequest request) =>
        {
            var address = (await Content<TextViewModel>(request))?.Text;
            var pair = state.Geocoding.FirstOrDefault(p => Http.Same(p.Address, address?.Trim()));
            return pair == null ? Http.NotFound($"The address {address}") : Http.Json(new GetCoordinateViewModel { Lat = pair.Lat, Lng = pair.Lng });
        });
    }

    /// <summary>
    /// The JSON in the form field jsonSchemaContent; the helpers send it quoted once more, as a
    /// JSON string.
    /// </summary>
    private static async Task<T> Content<T>(HttpRequest request)
    {
        var text = (await Http.Form(request))["jsonSchemaContent"].ToString();
        if (text.TrimStart().StartsWith('"'))
            text = JsonConvert.DeserializeObject<string>(text);
        try
        {
            return JsonConvert.DeserializeObject<T>(text ?? "");
        }
        catch (JsonException)
        {
            return default;
        }
    }

    private static async Task<byte[]> Upload(HttpRequest request)
    {
        var file = (await Http.Form(request)).Files.GetFile("files");
        if (file == null)
            return null;
        using var bytes = new MemoryStream();
        await file.CopyToAsync(bytes);
        return bytes.ToArray();
    }

    private static ImageResult Decode(byte[] bytes)
    {
        try
        {
            return ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha);
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static async Task<IResult> WithImage(HttpRequest request, Func<byte[], ImageResult, IResult> answer)
    {
        var bytes = await Upload(request);
        var image = bytes == null ? null : Decode(bytes);
        return image == null ? Http.Invalid("An image is required under files.") : answer(bytes, image);
    }

    private static async Task<IResult> WithText(HttpRequest request, Func<string, IResult> answer)
    {
        var text = (await Content<TextViewModel>(request))?.Text;
        return string.IsNullOrWhiteSpace(text) ? Http.Invalid("Text is required.") : answer(text);
    }

    private static Coordinates Box(float x, float y, float width, float height) => new Coordinates
    {
        X = x.ToString(CultureInfo.InvariantCulture),
        Y = y.ToString(CultureInfo.InvariantCulture),
        W = width.ToString(CultureInfo.InvariantCulture),
        H = height.ToString(CultureInfo.InvariantCulture)
    };

    private static string[] Labels(string labels) =>
        (labels ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    /// <summary>
    /// The labels with their weights turned into confidences that add up to one, highest first.
    /// </summary>
    private static ClassificationResponseViewModel Classification(IEnumerable<(string Label, double Weight)> weighted)
    {
        var all = weighted.ToList();
        var total = all.Sum(w => w.Weight);
        return new ClassificationResponseViewModel
        {
            Result = all.OrderByDescending(w => w.Weight)
                .Select(w => new ClassificationResult { Label = w.Label, Confidence = w.Weight / total }).ToList()
        };
    }

    private static List<string> Sentences(string text) =>
        Regex.Split(text.Trim(), @"(?<=[.!?])\s+").Where(s => s != "").ToList();

    private static (int Positive, int Negative) Tone(string text)
    {
        var words = Regex.Matches(text.ToLowerInvariant(), @"[a-z]+").Select(m => m.Value).ToList();
        return (words.Count(Positive.Contains), words.Count(Negative.Contains));
    }
}
