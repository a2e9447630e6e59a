// Stand-in for the hosting environment's ASP.NET compatibility mode of WCF services: operations run with the request's HttpContext.Current.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Syndication;
using System.ServiceModel.Web;
using System.Web;
using System.Web.SessionState;
using System.Xml;

namespace EPiServer.Web
{
    /// <summary>
    /// Service behavior (web.config behaviorExtensions "aspNetServiceContext"): Mono's WCF runs an operation on a worker
    /// thread without HttpContext.Current; this sets it to the HttpContext of the request being served (the Source of
    /// the HTTP request context's Context) while a new service instance is made for the call and while the operation
    /// runs. Its formatter reads wrapped JSON request bodies and writes returned feeds (see WebFormatter).
    /// </summary>
    public class AspNetServiceContext : BehaviorExtensionElement, IServiceBehavior, ICallContextInitializer, IInstanceProvider
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public override Type BehaviorType
        {
            get { return typeof(AspNetServiceContext); }
        }

        protected override object CreateBehavior()
        {
            return new AspNetServiceContext();
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher channel in serviceHostBase.ChannelDispatchers)
                foreach (var endpoint in channel.Endpoints)
                {
                    endpoint.DispatchRuntime.InstanceProvider = this;
                    foreach (var operation in endpoint.DispatchRuntime.Operations)
                        operation.CallContextInitializers.Add(this);
                }
        }

        public object GetInstance(InstanceContext instanceContext, Message message)
        {
            var previous = Enter();
            try
            {
                return Activator.CreateInstance(instanceContext.Host.Description.ServiceType);
            }
            finally
            {
                HttpContext.Current = previous;
            }
        }

        public object GetInstance(InstanceContext instanceContext)
        {
            return GetInstance(instanceContext, null);
        }

        public void ReleaseInstance(InstanceContext instanceContext, object instance)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // WCF makes an instance per call where the binding has no session; Mono keeps one for all callers.
            serviceDescription.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.PerCall;
            foreach (var endpoint in serviceDescription.Endpoints)
                if (!endpoint.Behaviors.Contains(typeof(WebFormatter)))
                    endpoint.Behaviors.Add(new WebFormatter());
        }

        public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
        {
            return Enter();
        }

        /// <summary>Sets HttpContext.Current to the current operation's request; returns the former one.</summary>
        internal static HttpContext Enter()
        {
            var previous = HttpContext.Current;
            var context = Get(Get(OperationContext.Current == null ? null : OperationContext.Current.RequestContext, "Context"), "Source") as HttpContext;
            if (context != null)
            {
                HttpContext.Current = context;
            }
            return previous;
        }

        public void AfterInvoke(object correlationState)
        {
            HttpContext.Current = correlationState as HttpContext;
        }

        private static object Get(object target, string property)
        {
            var info = target == null ? null : target.GetType().GetProperty(property, Members);
            return info == null ? null : info.GetValue(target, null);
        }
    }

    /// <summary>HTTP module (web.config httpModules "AspNetServiceSession"): Mono's handler of .svc requests does not ask
    /// for session state, which the services use (anti-forgery token, checkout); this hands the request to it through a
    /// handler that does.</summary>
    public class AspNetServiceSession : IHttpModule, IHttpHandler, IRequiresSessionState
    {
        private IHttpHandler _handler;

        public void Init(HttpApplication application)
        {
            application.PostMapRequestHandler += (sender, e) =>
            {
                var context = ((HttpApplication)sender).Context;
                if (context.Handler != null && context.Request.FilePath.EndsWith(".svc", StringComparison.OrdinalIgnoreCase))
                {
                    context.Handler = new AspNetServiceSession { _handler = context.Handler };
                }
            };
        }

        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            _handler.ProcessRequest(context);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Added after the endpoint's own behaviors (webHttp), it wraps each operation's formatter. A POST body of a
    /// wrapped-request operation, a JSON object, is read into the parameters by their names with the data-contract JSON
    /// serializer (Mono's web formatter reads one parameter only). A returned feed formatter (RSS or Atom) is written as
    /// the XML reply, which Mono's web formatter cannot serialize (it ignores the contract's known types); its items may
    /// be made while it is written, so the request's HttpContext is current then too.</summary>
    internal sealed class WebFormatter : IEndpointBehavior, IDispatchMessageFormatter
    {
        private readonly IDispatchMessageFormatter _inner;
        private readonly MessagePartDescriptionCollection _wrappedParameters;

        public WebFormatter(IDispatchMessageFormatter inner = null, OperationDescription operation = null)
        {
            _inner = inner;
            var invoke = operation == null ? null : operation.Behaviors.Find<WebInvokeAttribute>();
            if (invoke != null && invoke.Method == "POST" && (invoke.BodyStyle == WebMessageBodyStyle.WrappedRequest))
            {
                _wrappedParameters = operation.Messages[0].Body.Parts;
            }
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            foreach (var operation in endpoint.Contract.Operations)
            {
                var dispatch = endpointDispatcher.DispatchRuntime.Operations[operation.Name];
                dispatch.Formatter = new WebFormatter(dispatch.Formatter, operation);
            }
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void DeserializeRequest(Message message, object[] parameters)
        {
            if (_wrappedParameters == null)
            {
                _inner.DeserializeRequest(message, parameters);
                return;
            }
            try
            {
                using (var body = message.GetReaderAtBodyContents())
                {
                    body.ReadStartElement("root");
                    while (body.IsStartElement())
                    {
                        var part = _wrappedParameters.FirstOrDefault(p => p.Name == body.LocalName);
                        if (part == null)
                        {
                            body.Skip();
                            continue;
                        }
                        parameters[part.Index] = new DataContractJsonSerializer(part.Type, part.Name).ReadObject(body);
                    }
                }
            }
            catch (Exception ex)
            {
                // Mono's dispatcher answers only an exception of the call itself with an error reply; any other ends
                // in a fault it cannot write, on a worker thread, which stops the server.
                throw new TargetInvocationException(ex);
            }
        }

        public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
        {
            var feed = result as SyndicationFeedFormatter;
            if (feed == null)
            {
                return _inner.SerializeReply(messageVersion, parameters, result);
            }
            var xml = new System.IO.MemoryStream();
            var previous = AspNetServiceContext.Enter();
            try
            {
                using (var writer = XmlWriter.Create(xml))
                {
                    feed.WriteTo(writer);
                }
            }
            finally
            {
                HttpContext.Current = previous;
            }
            xml.Position = 0;
            var reply = Message.CreateMessage(messageVersion, null, XmlReader.Create(xml));
            reply.Properties[WebBodyFormatMessageProperty.Name] = new WebBodyFormatMessageProperty(WebContentFormat.Xml);
            return reply;
        }
    }
}
