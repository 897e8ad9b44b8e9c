/*
 * Credential record tied to a person by both PersonId and a Person reference, holding stored
 * secret and salt strings plus nullable expiry flags, with no logic.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.People
{
    public class PersonCredential : Entity
    {
        public Guid? PersonId { get; set; }
        public string Secret { get; set; }
        public string Salt { get; set; }
        public bool? IsExpired { get; set; }
        public DateTime? ExpiresOnUTC { get; set; }
        public bool? ForceChange { get; set; }
        public Person Person { get; set; }
    }
}
