using RenlaTo.Platform.SDK.HelperMethods.Server;
using RenlaTo.Platform.SDK.Model.Server.Queues;
using Xunit;

namespace RenlaTo.Platform.SDK.Tests;

[Collection(nameof(StandInCollection))]
public class QueueTests
{
    private readonly StandInFixture _fixture;

    public QueueTests(StandInFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void CreateQueueThenGetItByName()
    {
        var userInfo = _fixture.SignIn();

        var created = QueueMethods.CreateQueue(userInfo, new Queue { Name = "Invoices", Description = "Incoming invoices", MaxRetryCount = 2 });
        var found = QueueMethods.GetQueueByName(userInfo, "Invoices");

        Assert.Equal(created.Id, found.Id);
        Assert.Equal(2, found.MaxRetryCount);
        Assert.Equal("admin", found.CreatedBy);
    }

    [Fact]
    public void DuplicateOrEmptyQueueNameIsRefused()
    {
        var userInfo = _fixture.SignIn();
        QueueMethods.CreateQueue(userInfo, new Queue { Name = "Orders" });

        var duplicate = Assert.Throws<InvalidOperationException>(() => QueueMethods.CreateQueue(userInfo, new Queue { Name = "Orders" }));
        var empty = Assert.Throws<InvalidOperationException>(() => QueueMethods.CreateQueue(userInfo, new Queue { Name = "" }));

        Assert.Equal("A queue named Orders already exists.", duplicate.Message);
        Assert.Contains("Name", empty.Message);
        Assert.DoesNotContain("{", empty.Message);
    }
}
