using System;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.ServiceModel.Channels;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// Mono measure (this tree's own): ErrorHandler, the endpoint's WebHttpBehavior, puts this around the
    /// binding's web message encoder under Mono. Mono's encoder reads a JSON or XML body as it receives the
    /// request, inside its listener loop, and throws on an empty one before any operation runs; the
    /// exception is unhandled and ended the process. An empty body (or one of white space only) is read as
    /// JSON's null instead, so the operation gets no request, as on .NET, and its own check answers.
    /// </summary>
    internal class MonoMessageEncoder : MessageEncoder
    {
        private readonly MessageEncoder encoder;

        internal static Binding Wrap(Binding binding)
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                return binding;
            }
            var custom = new CustomBinding(binding);
            var element = custom.Elements.Find<MessageEncodingBindingElement>();
            custom.Elements[custom.Elements.IndexOf(element)] = new EncodingElement(element);
            return custom;
        }

        private MonoMessageEncoder(MessageEncoder encoder)
        {
            this.encoder = encoder;
        }

        public override string ContentType { get { return encoder.ContentType; } }
        public override string MediaType { get { return encoder.MediaType; } }
        public override MessageVersion MessageVersion { get { return encoder.MessageVersion; } }

        public override bool IsContentTypeSupported(string contentType)
        {
            return encoder.IsContentTypeSupported(contentType);
        }

        public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
        {
            string mediaType = contentType == null ? null : new ContentType(contentType).MediaType;
            if (mediaType == "application/json" || mediaType == "application/xml")
            {
                var body = new MemoryStream();
                stream.CopyTo(body);
                if (body.ToArray().All(b => b == ' ' || b == '\t' || b == '\r' || b == '\n'))
                {
                    return encoder.ReadMessage(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("null")), maxSizeOfHeaders, "application/json");
                }
                body.Position = 0;
                stream = body;
            }
            return encoder.ReadMessage(stream, maxSizeOfHeaders, contentType);
        }

        public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            return encoder.ReadMessage(buffer, bufferManager, contentType);
        }

        public override void WriteMessage(Message message, Stream stream)
        {
            encoder.WriteMessage(message, stream);
        }

        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
        {
            return encoder.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
        }

        private class EncodingElement : MessageEncodingBindingElement
        {
            private readonly MessageEncodingBindingElement element;

            internal EncodingElement(MessageEncodingBindingElement element)
            {
                this.element = element;
            }

            public override MessageVersion MessageVersion
            {
                get { return element.MessageVersion; }
                set { element.MessageVersion = value; }
            }

            public override MessageEncoderFactory CreateMessageEncoderFactory()
            {
                return new EncoderFactory(element.CreateMessageEncoderFactory());
            }

            public override BindingElement Clone()
            {
                return new EncodingElement((MessageEncodingBindingElement)element.Clone());
            }

            public override T GetProperty<T>(BindingContext context)
            {
                return element.GetProperty<T>(context);
            }
        }

        private class EncoderFactory : MessageEncoderFactory
        {
            private readonly MessageEncoder encoder;
            private readonly MessageVersion version;

            internal EncoderFactory(MessageEncoderFactory factory)
            {
                encoder = new MonoMessageEncoder(factory.Encoder);
                version = factory.MessageVersion;
            }

            public override MessageEncoder Encoder { get { return encoder; } }
            public override MessageVersion MessageVersion { get { return version; } }
        }
    }
}
