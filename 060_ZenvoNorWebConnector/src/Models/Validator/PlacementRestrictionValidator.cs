/*
 * Checks a placement-restriction create or update request before it is used, throwing
 * HttpBadRequestException when the body is missing and handing each field check to BaseValidator.
 * The parsed Type decides the rest: Pinned needs Target and TargetType and range-checks Priority,
 * while any other type must leave Target blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class PlacementRestrictionValidator
    {
        public static void Validate(this Requests.v20151201.UpdateOrCreatePlacementRestriction model)
        {
            if (model == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }

            BaseValidator.ValidateNotBlank(model.Group, "Group");
            BaseValidator.ValidateNotBlank(model.Type, "Type");
            BaseValidator.ValidateNotBlank(model.Source, "Source");
            BaseValidator.ValidateNotBlank(model.SourceType, "SourceType");

            RestrictionType retType = model.Type.ToEnum<RestrictionType>("Type");
            if (retType == RestrictionType.Pinned)
            {
                BaseValidator.ValidateNotBlank(model.Target, "Target");
                BaseValidator.ValidateNotBlank(model.TargetType, "TargetType");
                // A null Priority is accepted and skips the range check; a supplied value such as
                // 5 is passed to ValidateRange with bounds 1 and 4.
                if (model.Priority != null)
                {
                    BaseValidator.ValidateRange(model.Priority.Value, "Priority", 1, 4);
                }
            }
            else
            {
                // In this branch TargetType and Priority are not checked at all.
                BaseValidator.ValidateBlank(model.Target, "Target");
            }
        }
    }
}
