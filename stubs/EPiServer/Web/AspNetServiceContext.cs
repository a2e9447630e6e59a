// Stand-in for the hosting environment's ASP.NET compatibility mode of WCF services: operations run with the request's HttpContext.Current.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Syndication;
using System.Web;
using System.Xml;

namespace EPiServer.Web
{
    /// <summary>
    /// Service behavior (web.config behaviorExtensions "aspNetServiceContext"): Mono's WCF runs an operation on a worker
    /// thread without HttpContext.Current; this sets it to the HttpContext of the request being served (the Source of
    /// the HTTP request context's Context) while the operation runs. It also writes a returned feed formatter (RSS or
    /// Atom) as the XML reply, which Mono's web formatter cannot serialize (it ignores the contract's known types).
    /// </summary>
    public class AspNetServiceContext : BehaviorExtensionElement, IServiceBehavior, ICallContextInitializer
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
                    foreach (var operation in endpoint.DispatchRuntime.Operations)
                        operation.CallContextInitializers.Add(this);
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (var endpoint in serviceDescription.Endpoints)
                if (!endpoint.Behaviors.Contains(typeof(FeedReplies)))
                    endpoint.Behaviors.Add(new FeedReplies());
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

    /// <summary>Added after the endpoint's own behaviors (webHttp): wraps the reply formatter of operations returning a feed. Its items
    /// may be made while it is written, so the request's HttpContext is current then too.</summary>
    internal sealed class FeedReplies : IEndpointBehavior, IDispatchMessageFormatter
    {
        private readonly IDispatchMessageFormatter _inner;

        public FeedReplies(IDispatchMessageFormatter inner = null)
        {
            _inner = inner;
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            foreach (var feed in endpoint.Contract.Operations.Where(o => o.SyncMethod != null && typeof(SyndicationFeedFormatter).IsAssignableFrom(o.SyncMethod.ReturnType)))
            {
                var operation = endpointDispatcher.DispatchRuntime.Operations[feed.Name];
                operation.Formatter = new FeedReplies(operation.Formatter);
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
            _inner.DeserializeRequest(message, parameters);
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
