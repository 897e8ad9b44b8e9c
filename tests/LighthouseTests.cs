using System.Net;
using System.Text;
using RenlaTo.Platform.SDK.HelperMethods.Lighthouse.Functions;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Utilities;
using Xunit;

namespace RenlaTo.Platform.SDK.Tests;

/// <summary>
/// Codes and marks, shapes, faces and objects, maps, natural language, and SystemInfo.
/// </summary>
[Collection(nameof(StandInCollection))]
public class LighthouseTests
{
    /// <summary>
    /// A 4 by 3 pixel PNG.
    /// </summary>
    private static readonly byte[] Image = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAQAAAADCAIAAAA7ljmRAAAAKklEQVR4nA3HMQEAMAzDMAMriMDpaSgBUYCbPgEOLh5CnLjx8lOnbr36AOO3DflsbMvSAAAAAElFTkSuQmCC");

    private readonly UserInfo _userInfo;

    public LighthouseTests(StandInFixture fixture)
    {
        _userInfo = fixture.SignIn();
    }

    [Fact]
    public void QRCodeReadsBackAndMICRIsRead()
    {
        var folder = StandInFixture.NewFolder();

        var png = CodesAndMarksMethods.CreateQRCode(_userInfo, "INV-1001 due 2026-12-31", folder);
        var saved = Assert.Single(Directory.GetFiles(folder, "QR Code *.png"));
        var barcode = CodesAndMarksMethods.ReadBarcode(_userInfo, saved);
        var micr = CodesAndMarksMethods.ReadMICR(_userInfo, StandInFixture.TempFile("cheque.txt", Encoding.UTF8.GetBytes("⑆021000021⑆ 123456789⑈ 0042")));

        Assert.Equal(png.ToArray(), File.ReadAllBytes(saved));
        Assert.Equal("INV-1001 due 2026-12-31", barcode.Text);
        Assert.True(double.Parse(barcode.Coordinates.W, System.Globalization.CultureInfo.InvariantCulture) > 0);
        var price = StandInFixture.TempFile("price.png", CodesAndMarksMethods.CreateQRCode(_userInfo, "Preis: 5 € — 東京", null).ToArray());
        Assert.Equal("Preis: 5 € — 東京", CodesAndMarksMethods.ReadBarcode(_userInfo, price).Text);
        Assert.Equal(("021000021", "123456789", "0042"), (micr.Result.Routing_Number, micr.Result.Account_Number, micr.Result.Check_Number));
    }

    [Fact]
    public void DetectionImageIsWrittenToAnExistingFolderAndSkippedForAMissingOne()
    {
        var image = StandInFixture.TempFile("scan.png", Image);
        var folder = StandInFixture.NewFolder();

        var shapes = DigitizationAndRecognitionMethods.DetectShapes(_userInfo, image, folder);
        var notSaved = DigitizationAndRecognitionMethods.DetectShapes(_userInfo, image, Path.Combine(folder, "missing"));

        var box = Assert.Single(shapes.Coordinates);
        Assert.Equal(("4", "3"), (box.W, box.H));
        Assert.Equal(Image, File.ReadAllBytes(Assert.Single(Directory.GetFiles(folder))));
        Assert.NotNull(notSaved.FileInfo);
        Assert.False(Directory.Exists(Path.Combine(folder, "missing")));
    }

    [Fact]
    public void FacesObjectsClassificationAndDescription()
    {
        var image = StandInFixture.TempFile("people.png", Image);

        var faces = ImageAndObjectRecognitionMethods.DetectFaces(_userInfo, image);
        var redacted = ImageAndObjectRecognitionMethods.RedactFaces(_userInfo, image);
        var objects = ImageAndObjectRecognitionMethods.DetectObjects(_userInfo, image);
        var classes = ImageAndObjectRecognitionMethods.ClassifyObjectsInImage(_userInfo, "cat, dog", image);
        var caption = ImageAndObjectRecognitionMethods.DescribeImage(_userInfo, image);

        Assert.Equal(Image, faces.FileInfo.Stream.ToArray());
        Assert.Equal(Image, redacted.FileInfo.Stream.ToArray());
        Assert.Equal(4, Assert.Single(objects.Result).Coordinates.x2);
        Assert.Equal(new[] { "cat", "dog" }, classes.Result.Select(r => r.Label));
        Assert.Equal(1, classes.Result.Sum(r => r.Confidence), 6);
        Assert.Equal("An image of 4 by 3 pixels", caption);
    }

    [Fact]
    public void AddressFromCoordinatesAndBack()
    {
        Assert.Equal("Pariser Platz, 10117 Berlin, Germany", MapsAndGeographyMethods.GetAddressFromCoordinates(_userInfo, "52.5163", "13.3777"));

        var point = MapsAndGeographyMethods.GetCoordinatesFromAddress(_userInfo, "Trafalgar Square, London WC2N 5DN, United Kingdom");

        Assert.Equal(("51.5080", "-0.1281"), (point.Lat, point.Lng));
        Assert.Throws<InvalidOperationException>(() => MapsAndGeographyMethods.GetCoordinatesFromAddress(_userInfo, "Nowhere 1"));
    }

    [Fact]
    public void SummarySentimentEmotionAndClassification()
    {
        const string text = "The delivery was late and the box was broken. Support was helpful and fast. Invoice attached.";

        var summary = NaturalLanguageMethods.SummarizeText(_userInfo, text);
        var sentiments = NaturalLanguageMethods.AnalyzeSentiments(_userInfo, text);
        var emotion = NaturalLanguageMethods.AnalyzeEmotion(_userInfo, "Thanks, what a wonderful and helpful team!");
        var classes = NaturalLanguageMethods.ClassifyText(_userInfo, text, "billing,delivery,invoice");

        Assert.Equal("The delivery was late and the box was broken.", summary);
        Assert.Equal(new[] { "negative", "positive", "neutral" }, sentiments.Result.Select(r => r.Sentiment));
        Assert.Equal(("joy", 1d), (emotion.Label, emotion.Score));
        Assert.Equal("billing", classes.Result.Last().Label);
    }

    [Fact]
    public void MissingInputFileReachesTheCaller()
    {
        var failure = Assert.Throws<InvalidOperationException>(() =>
            CodesAndMarksMethods.ReadBarcode(_userInfo, Path.Combine(StandInFixture.NewFolder(), "absent.png")));

        Assert.StartsWith("Exception when calling QRCodesAndBarcodesApi.ReadBarcode:", failure.Message);
    }

    [Fact]
    public void SystemInfoNamesThisMachineAndItsMacAddress()
    {
        Assert.Equal(Dns.GetHostName(), SystemInfo.MachineName);
        Assert.Matches("^[0-9A-F]{2}(-[0-9A-F]{2}){5}$", SystemInfo.GetMacAddress());
    }
}
