using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.SDK.Model.Server.People
{
    /// <summary>
    /// A person, as the organization, credential and email records refer to one.
    /// </summary>
    public class Person : NamedEntity
    {
    }
}
