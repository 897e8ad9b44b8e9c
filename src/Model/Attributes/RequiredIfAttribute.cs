using System;
using System.ComponentModel.DataAnnotations;

namespace RenlaTo.Platform.SDK.Model.Attributes
{
    /// <summary>
    /// Requires a value when another property of the object equals DesiredValue, compared as text
    /// without regard to case. With IsInverted the value is required when the other property does
    /// not equal it: [RequiredIf("Provider", "totp", IsInverted = true)] requires the value unless
    /// Provider is "totp".
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RequiredIfAttribute : ValidationAttribute
    {
        public RequiredIfAttribute(string propertyName, object desiredValue)
        {
            PropertyName = propertyName;
            DesiredValue = desiredValue;
        }

        public string PropertyName { get; }

        public object DesiredValue { get; }

        public bool IsInverted { get; set; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var other = validationContext.ObjectType.GetProperty(PropertyName)?.GetValue(validationContext.ObjectInstance);
            var matches = string.Equals(other?.ToString(), DesiredValue?.ToString(), StringComparison.OrdinalIgnoreCase);
            if (matches != IsInverted && string.IsNullOrWhiteSpace(value?.ToString()))
                return new ValidationResult(ErrorMessage ?? $"{validationContext.DisplayName} is required.",
                    new[] { validationContext.MemberName });
            return ValidationResult.Success;
        }
    }
}
