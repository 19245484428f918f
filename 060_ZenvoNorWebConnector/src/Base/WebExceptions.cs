/*
 * Defines the exceptions an operation throws to end a web request with a chosen HTTP status.
 * WebOperationException holds the status. One subclass per status code, from 400 to 417 and from
 * 500 to 505, fixes that status. A further set of HttpBadRequestException subclasses builds a
 * readable message from the offending parameter name and value. ErrorHandler.ProvideFault reads
 * HttpStatus as the response status and puts Message into the JSON error body, so the text
 * formatted here is what the client sees.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// Abstract, so a status is only attached through one of the subclasses or another derived
    /// type.
    /// </summary>
    public abstract class WebOperationException : System.Exception
    {
        /// <summary>
        /// The setter is internal, so code in this assembly can still change the status after
        /// construction; ProvideFault uses whatever value is present when the fault is built.
        /// </summary>
        public HttpStatusCode HttpStatus { get; internal set; }

        /// <summary>
        /// With no message, the base Exception supplies its default text naming the exception type,
        /// and that text is what reaches the error body.
        /// </summary>
        public WebOperationException(HttpStatusCode status) : this(status, null, null)
        {
        }

        public WebOperationException(HttpStatusCode status, string message) : this(status, message, null)
        {
        }

        /// <summary>
        /// Both shorter constructors chain here, so this is the one place the status is stored.
        /// </summary>
        public WebOperationException(HttpStatusCode status, string message, System.Exception innerException) : base(message, innerException)
        {
            HttpStatus =  status;
        }
    }

    // 400
    class HttpBadRequestException : WebOperationException
    {
        /// <summary>
        /// Each status subclass follows this pattern: the class fixes the status, and only the
        /// message and an optional inner exception are passed in.
        /// </summary>
        public HttpBadRequestException(string message) : base(HttpStatusCode.BadRequest, message) { }
        /// <summary>
        /// The inner exception is handed to Exception, where it stays available as InnerException
        /// alongside the fixed status.
        /// </summary>
        public HttpBadRequestException(string message, System.Exception innerException) : base(HttpStatusCode.BadRequest, message, innerException) { }
    }

    // 401
    class HttpUnauthorizedException : WebOperationException
    {
        public HttpUnauthorizedException(string message) : base(HttpStatusCode.Unauthorized, message) { }
        public HttpUnauthorizedException(string message, System.Exception innerException) : base(HttpStatusCode.Unauthorized, message, innerException) { }
    }

    // 402
    class HttpPaymentRequiredException : WebOperationException
    {
        public HttpPaymentRequiredException(string message) : base(HttpStatusCode.PaymentRequired, message) { }
        public HttpPaymentRequiredException(string message, System.Exception innerException) : base(HttpStatusCode.PaymentRequired, message, innerException) { }
    }

    // 403
    class HttpForbiddenException : WebOperationException
    {
        public HttpForbiddenException(string message) : base(HttpStatusCode.Forbidden, message) { }
        public HttpForbiddenException(string message, System.Exception innerException) : base(HttpStatusCode.Forbidden, message, innerException) { }
    }

    // 404
    class HttpNotFoundException : WebOperationException
    {
        public HttpNotFoundException(string message) : base(HttpStatusCode.NotFound, message) { }
        public HttpNotFoundException(string message, System.Exception innerException) : base(HttpStatusCode.NotFound, message, innerException) { }
    }

    // 405
    class HttpMethodNotAllowedException : WebOperationException
    {
        public HttpMethodNotAllowedException(string message) : base(HttpStatusCode.MethodNotAllowed, message) { }
        public HttpMethodNotAllowedException(string message, System.Exception innerException) : base(HttpStatusCode.MethodNotAllowed, message, innerException) { }
    }

    // 406
    class HttpNotAcceptableException : WebOperationException
    {
        public HttpNotAcceptableException(string message) : base(HttpStatusCode.NotAcceptable, message) { }
        public HttpNotAcceptableException(string message, System.Exception innerException) : base(HttpStatusCode.NotAcceptable, message, innerException) { }
    }

    // 407
    class HttpProxyAuthenticationRequiredException : WebOperationException
    {
        public HttpProxyAuthenticationRequiredException(string message) : base(HttpStatusCode.ProxyAuthenticationRequired, message) { }
        public HttpProxyAuthenticationRequiredException(string message, System.Exception innerException) : base(HttpStatusCode.ProxyAuthenticationRequired, message, innerException) { }
    }

    // 408
    class HttpRequestTimeoutException : WebOperationException
    {
        /// <summary>
        /// A 408 comes only from throwing this type; a TimeoutException thrown by an operation is
        /// not a WebOperationException, and ProvideFault reports it as 500.
        /// </summary>
        public HttpRequestTimeoutException(string message) : base(HttpStatusCode.RequestTimeout, message) { }
        public HttpRequestTimeoutException(string message, System.Exception innerException) : base(HttpStatusCode.RequestTimeout, message, innerException) { }
    }

    // 409
    class HttpConflictException : WebOperationException
    {
        public HttpConflictException(string message) : base(HttpStatusCode.Conflict, message) { }
        public HttpConflictException(string message, System.Exception innerException) : base(HttpStatusCode.Conflict, message, innerException) { }
    }

    // 410
    class HttpGoneException : WebOperationException
    {
        public HttpGoneException(string message) : base(HttpStatusCode.Gone, message) { }
        public HttpGoneException(string message, System.Exception innerException) : base(HttpStatusCode.Gone, message, innerException) { }
    }

    // 411
    class HttpLengthRequiredException : WebOperationException
    {
        public HttpLengthRequiredException(string message) : base(HttpStatusCode.LengthRequired, message) { }
        public HttpLengthRequiredException(string message, System.Exception innerException) : base(HttpStatusCode.LengthRequired, message, innerException) { }
    }

    // 412
    class HttpPreconditionFailedException : WebOperationException
    {
        public HttpPreconditionFailedException(string message) : base(HttpStatusCode.PreconditionFailed, message) { }
        public HttpPreconditionFailedException(string message, System.Exception innerException) : base(HttpStatusCode.PreconditionFailed, message, innerException) { }
    }

    // 413
    class HttpRequestEntityTooLargeException : WebOperationException
    {
        public HttpRequestEntityTooLargeException(string message) : base(HttpStatusCode.RequestEntityTooLarge, message) { }
        public HttpRequestEntityTooLargeException(string message, System.Exception innerException) : base(HttpStatusCode.RequestEntityTooLarge, message, innerException) { }
    }

    // 414
    class HttpRequestUriTooLongException : WebOperationException
    {
        public HttpRequestUriTooLongException(string message) : base(HttpStatusCode.RequestUriTooLong, message) { }
        public HttpRequestUriTooLongException(string message, System.Exception innerException) : base(HttpStatusCode.RequestUriTooLong, message, innerException) { }
    }

    // 415
    class HttpUnsupportedMediaTypeException : WebOperationException
    {
        public HttpUnsupportedMediaTypeException(string message) : base(HttpStatusCode.UnsupportedMediaType, message) { }
        public HttpUnsupportedMediaTypeException(string message, System.Exception innerException) : base(HttpStatusCode.UnsupportedMediaType, message, innerException) { }
    }

    // 416
    class HttpRequestedRangeNotSatisfiableException : WebOperationException
    {
        public HttpRequestedRangeNotSatisfiableException(string message) : base(HttpStatusCode.RequestedRangeNotSatisfiable, message) { }
        public HttpRequestedRangeNotSatisfiableException(string message, System.Exception innerException) : base(HttpStatusCode.RequestedRangeNotSatisfiable, message, innerException) { }
    }

    // 417
    class HttpExpectationFailedException : WebOperationException
    {
        public HttpExpectationFailedException(string message) : base(HttpStatusCode.ExpectationFailed, message) { }
        public HttpExpectationFailedException(string message, System.Exception innerException) : base(HttpStatusCode.ExpectationFailed, message, innerException) { }
    }

    // 500
    class HttpInternalServerErrorException : WebOperationException
    {
        /// <summary>
        /// This gives the same 500 as the fallback in ProvideFault, but it is logged as a failed
        /// operation rather than as an internal server error.
        /// </summary>
        public HttpInternalServerErrorException(string message) : base(HttpStatusCode.InternalServerError, message) { }
        public HttpInternalServerErrorException(string message, System.Exception innerException) : base(HttpStatusCode.InternalServerError, message, innerException) { }
    }

    // 501
    class HttpNotImplementedException : WebOperationException
    {
        public HttpNotImplementedException(string message) : base(HttpStatusCode.NotImplemented, message) { }
        public HttpNotImplementedException(string message, System.Exception innerException) : base(HttpStatusCode.NotImplemented, message, innerException) { }
    }

    // 502
    class HttpBadGatewayException : WebOperationException
    {
        public HttpBadGatewayException(string message) : base(HttpStatusCode.BadGateway, message) { }
        public HttpBadGatewayException(string message, System.Exception innerException) : base(HttpStatusCode.BadGateway, message, innerException) { }
    }

    // 503
    class HttpServiceUnavailableException : WebOperationException
    {
        public HttpServiceUnavailableException(string message) : base(HttpStatusCode.ServiceUnavailable, message) { }
        public HttpServiceUnavailableException(string message, System.Exception innerException) : base(HttpStatusCode.ServiceUnavailable, message, innerException) { }
    }

    // 504
    class HttpGatewayTimeoutException : WebOperationException
    {
        /// <summary>
        /// As with 408, a 504 is only produced when this type is thrown explicitly.
        /// </summary>
        public HttpGatewayTimeoutException(string message) : base(HttpStatusCode.GatewayTimeout, message) { }
        public HttpGatewayTimeoutException(string message, System.Exception innerException) : base(HttpStatusCode.GatewayTimeout, message, innerException) { }
    }

    // 505
    class HttpVersionNotSupportedException : WebOperationException
    {
        public HttpVersionNotSupportedException(string message) : base(HttpStatusCode.HttpVersionNotSupported, message) { }
        public HttpVersionNotSupportedException(string message, System.Exception innerException) : base(HttpStatusCode.HttpVersionNotSupported, message, innerException) { }
    }

    /// <summary>
    /// Derives from HttpBadRequestException, so this class and every class below it end the request
    /// with 400.
    /// </summary>
    class HttpArgumentNullException : HttpBadRequestException
    {
        /// <summary>
        /// The optional value defaults to null, which the message shows as value=null.
        /// </summary>
        public HttpArgumentNullException(string paramName, object value = null) : this(paramName, value, null) { }

        /// <summary>
        /// A non-null value is quoted through string concatenation: key "name" with value 5 gives
        /// Missing parameter: key=name, value="5"; a null value gives value=null without quotes.
        /// </summary>
        public HttpArgumentNullException(string paramName, object value, System.Exception innerException) : base(string.Format("Missing parameter: key={0}, value={1}", paramName, value == null ? "null" : "\"" + value + "\""), innerException) { }
    }

    class HttpArgumentEmptyException : HttpBadRequestException
    {
        /// <summary>
        /// This form leaves out the value entirely: key "ids" gives Missing parameter: key=ids.
        /// </summary>
        public HttpArgumentEmptyException(string paramName) : base(string.Format("Missing parameter: key={0}", paramName)) { }

        /// <summary>
        /// Only null and non-null are told apart: a null sequence prints value=null, and any
        /// non-null sequence prints value=[] without its elements.
        /// </summary>
        public HttpArgumentEmptyException(string paramName, IEnumerable<object> value) : base(string.Format("Missing parameter: key={0}, value={1}", paramName, value == null ? "null" : "[]")) { }
    }

    class HttpInvalidApiVersionException : HttpBadRequestException
    {
        /// <summary>
        /// The version string is echoed exactly as received, so an empty value shows nothing after
        /// the equals sign; the next class words its message as not supported instead of invalid.
        /// </summary>
        public HttpInvalidApiVersionException(string value) : base(string.Format("Invalid API version: API version={0}", value)) { }
    }

    class HttpApiVersionNotSupportedException : HttpBadRequestException
    {
        public HttpApiVersionNotSupportedException(string value) : base(string.Format("Not supported API version: API version={0}", value)) { }
    }

    class HttpInvalidEnumException : HttpBadRequestException
    {
        /// <summary>
        /// For key "type" and value "Foo" the message is Invalid enum value: key=type, value=Foo;
        /// the second overload also keeps the given exception as InnerException.
        /// </summary>
        public HttpInvalidEnumException(string paramName, string value) : base(string.Format("Invalid enum value: key={0}, value={1}", paramName, value)) { }

        public HttpInvalidEnumException(string paramName, string value, System.Exception innerException) : base(string.Format("Invalid enum value: key={0}, value={1}", paramName, value), innerException) { }
    }

    class HttpInvalidIPAddressException : HttpBadRequestException
    {
        /// <summary>
        /// Both overloads produce the same message; the second also records the given exception as
        /// InnerException.
        /// </summary>
        public HttpInvalidIPAddressException(string paramName, string value) : base(string.Format("Invalid IPAddress format: key={0}, value={1}", paramName, value)) { }

        public HttpInvalidIPAddressException(string paramName, string value, System.Exception innerException) : base(string.Format("Invalid IPAddress format: key={0}, value={1}", paramName, value), innerException) { }
    }

    class HttpInvalidIPVersionException : HttpBadRequestException
    {
        /// <summary>
        /// Both IpVersionType values are formatted through ToString, so they appear in the message
        /// after "expected" and "but was".
        /// </summary>
        public HttpInvalidIPVersionException(string paramName, string value, IpVersionType expected, IpVersionType actual) : base(string.Format("Invalid IP version: key={0}, value={1}: expected {2}, but was {3}", paramName, value, expected, actual)) { }
    }

    class HttpInvalidCidrBlockIPAddressException : HttpBadRequestException
    {
        /// <summary>
        /// As in the IP address message, the value is echoed as given; these texts differ only in
        /// the format they name.
        /// </summary>
        public HttpInvalidCidrBlockIPAddressException(string paramName, string value) : base(string.Format("Invalid CIDR block format: key={0}, value={1}", paramName, value)) { }
    }

    class HttpInvalidIPAddressRangeException : HttpBadRequestException
    {
        public HttpInvalidIPAddressRangeException(string paramName, string value) : base(string.Format("Invalid IPAddress range format: key={0}, value={1}", paramName, value)) { }
    }

    class HttpInvalidSubnetMaskException : HttpBadRequestException
    {
        /// <summary>
        /// The value is an IPAddress rather than a string and is formatted through its ToString, so
        /// the mask appears in address notation.
        /// </summary>
        public HttpInvalidSubnetMaskException(string paramName, System.Net.IPAddress value) : base(string.Format("Invalid subnet mask: key={0}, value={1}", paramName, value)) { }
    }

    class HttpInvalidUriException : HttpBadRequestException
    {
        /// <summary>
        /// Unlike most classes here, this one and the next two require an inner exception; there is
        /// no overload without one.
        /// </summary>
        public HttpInvalidUriException(string paramName, string value, System.Exception innerException) : base(string.Format("Invalid URI format: key={0}, value={1}", paramName, value), innerException) { }
    }

    class HttpInvalidTimeSpanException : HttpBadRequestException
    {
        public HttpInvalidTimeSpanException(string paramName, string value, System.Exception innerException) : base(string.Format("Invalid time format: key={0}, value={1}", paramName, value), innerException) { }
    }

    class HttpInvalidDateTimeException : HttpBadRequestException
    {
        public HttpInvalidDateTimeException(string paramName, string value, System.Exception innerException) : base(string.Format("Invalid date format: key={0}, value={1}", paramName, value), innerException) { }
    }

    class HttpInvalidIntervalException : HttpBadRequestException
    {
        /// <summary>
        /// System.TimeSpan.Zero formats as 00:00:00, so the value -00:05:00 for key "interval"
        /// reads Invalid interval range: key=interval, value=-00:05:00, value must be &gt;
        /// 00:00:00.
        /// </summary>
        public HttpInvalidIntervalException(string paramName, System.TimeSpan value) : base(string.Format("Invalid interval range: key={0}, value={1}, value must be > {2}", paramName, value, System.TimeSpan.Zero)) { }
    }

    class HttpInvalidIndicatorException : HttpBadRequestException
    {
        /// <summary>
        /// The indicator names are joined by the Join extension with ", " as the separator; this
        /// message carries no parameter name.
        /// </summary>
        public HttpInvalidIndicatorException(IEnumerable<string> indicators) : base(string.Format("Invalid performance indicator(s): {0}", indicators.Join(", "))) { }
    }

    class HttpInvalidDateTimeRangeException : HttpBadRequestException
    {
        /// <summary>
        /// Both dates go through the ToRfc3339String extension, and the message states the lower
        /// bound as inclusive (&gt;=).
        /// </summary>
        public HttpInvalidDateTimeRangeException(string paramName, System.DateTime value, System.DateTime minValue) : base(string.Format("Invalid date range: key={0}, value={1}, value must be >= {2}", paramName, value.ToRfc3339String(), minValue.ToRfc3339String())) { }
    }

    class HttpInvalidGuidException : HttpBadRequestException
    {
        /// <summary>
        /// Follows the same key and value layout as the enum and IP address messages; the second
        /// overload keeps the given exception as InnerException.
        /// </summary>
        public HttpInvalidGuidException(string paramName, string value) : base(string.Format("Invalid GUID format: key={0}, value={1}", paramName, value)) { }

        public HttpInvalidGuidException(string paramName, string value, System.Exception innerException) : base(string.Format("Invalid GUID format: key={0}, value={1}", paramName, value), innerException) { }
    }

    class HttpDuplicatedNetworkProfileException : HttpBadRequestException
    {
        /// <summary>
        /// The one-argument overload reports a repeated NicNumber; the two-argument overload
        /// reports a repeated address index on a NIC, so 1 and 2 give Duplicated IPAddress
        /// definition: NicNumber=1, Index=2.
        /// </summary>
        public HttpDuplicatedNetworkProfileException(int nicNumber) : base(string.Format("Duplicated NetworkProfile: NicNumber={0}", nicNumber)) { }

        public HttpDuplicatedNetworkProfileException(int nicNumber, int addressIndex) : base(string.Format("Duplicated IPAddress definition: NicNumber={0}, Index={1}", nicNumber, addressIndex)) { }
    }
}
