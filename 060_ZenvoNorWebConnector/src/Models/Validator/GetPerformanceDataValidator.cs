/*
 * Validates a GetPerformanceData request. The body must exist, and Host, StartTime, EndTime and
 * Interval must be non-blank. Indicators and Statistics must each be non-empty lists with every
 * entry non-blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20110902;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class GetPerformanceDataValidator {
        public static void Validate(this GetPerformanceData model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotBlank(model.Host, "Host");
            // The time values and Interval are only checked for being non-blank here; their format
            // and order are not checked.
            BaseValidator.ValidateNotBlank(model.StartTime, "StartTime");
            BaseValidator.ValidateNotBlank(model.EndTime, "EndTime");
            BaseValidator.ValidateNotBlank(model.Interval, "Interval");
            BaseValidator.ValidateNotEmpty(model.Indicators, "Indicators");
            model.Indicators.ForEach(e => {
                BaseValidator.ValidateNotBlank(e, "Indicators");
            });
            // Statistics get the same two-step check as Indicators: first non-empty, then each
            // entry non-blank.
            BaseValidator.ValidateNotEmpty<string>(model.Statistics, "Statistics");
            model.Statistics.ForEach(e => {
                BaseValidator.ValidateNotBlank(e, "Statistics");
            });
        }
    }
}
