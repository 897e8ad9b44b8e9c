/*
 * Named parameter with a data type name, a string-encoded value and a direction, inheriting
 * identity from NamedEntity; it has no logic.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using RenlaTo.Platform.SDK.Model.Server.Automations;

namespace RenlaTo.Platform.SDK.Model.Server.Schedules
{
    public class ParametersViewModel : NamedEntity
    {
        public string DataType { get; set; }
        public string Value { get; set; }
        public ParameterDirectionType Direction { get; set; }      
    }
} 
