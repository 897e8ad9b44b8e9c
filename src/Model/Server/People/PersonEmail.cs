/*
 * Email address record tied to a person by PersonId and a Person reference, with an optional
 * verification id and nullable primary flag.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.People
{
    public class PersonEmail : Entity
    {
        public Guid? PersonId { get; set; }
        public string Address { get; set; } 
        public Guid? EmailVerificationId { get; set; }      
        public Person Person { get; set; }
        public bool? IsPrimaryEmail { get; set; }
    }
}
