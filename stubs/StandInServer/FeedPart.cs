// STAND-IN (see StandInServer.cs): the feeds of the team server. The feed of a team or project area is an
// Atom document with one entry per delivery of a change set into a stream that area owns, computed from
// ScmPart's model (its deliveries and streams).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace com.ibm.team.stubs
{
    public class FeedPart : IServerPart
    {
        private const string DELIVERY = "com.ibm.team.scm.eventCategory.delivery";
        private static readonly XNamespace ATOM = "http://www.w3.org/2005/Atom";
        // the client's FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI
        private static readonly XNamespace EXTENSION = "http://jazz.net/xmlns/foundation/feeds/extension/1.0/";

        private StandInServer server;

        public void Register(StandInServer server)
        {
            this.server = server;
            server.Route("service/com.ibm.team.repository.common.internal.IFeedService", GetFeed);
        }

        /// <summary>The feed of the area itemUUID (itemType TeamArea or ProjectArea): its streams' deliveries, newest first.</summary>
        private object GetFeed(Request request)
        {
            server.RequireUser(request);
            string area = request.Get("itemUUID");
            ScmPart scm = server.Part<ScmPart>();
            lock (scm)
            {
                Dictionary<string, Dictionary<string, object>> streams = scm.workspaces
                    .Where(w => (bool) w["stream"] && Equals(w["ownerItemId"], area)).ToDictionary(w => (string) w["itemId"]);
                Dictionary<string, Dictionary<string, object>> workspaces = scm.workspaces.ToDictionary(w => (string) w["itemId"]);
                return new XElement(ATOM + "feed", new XAttribute(XNamespace.Xmlns + "ext", EXTENSION.NamespaceName),
                    new XElement(ATOM + "title", request.Get("itemType") + " " + area),
                    new XElement(ATOM + "updated", XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc)),
                    scm.Deliveries.Where(d => streams.ContainsKey((string) d["streamItemId"]))
                        .Select(d => new { Delivery = d, Date = DateTime.Parse((string) d["date"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal) })
                        .OrderByDescending(d => d.Date)
                        .Select(d => new XElement(ATOM + "entry",
                            new XElement(ATOM + "id", "urn:delivery:" + d.Delivery["streamItemId"] + ":" + d.Delivery["changeSetItemId"] + ":" + d.Date.Ticks),
                            new XElement(ATOM + "title", workspaces[(string) d.Delivery["workspaceItemId"]]["name"] + " delivered to " + streams[(string) d.Delivery["streamItemId"]]["name"]),
                            new XElement(ATOM + "category", new XAttribute("term", DELIVERY)),
                            new XElement(ATOM + "updated", XmlConvert.ToString(d.Date, XmlDateTimeSerializationMode.Utc)),
                            new XElement(EXTENSION + "Workspace", d.Delivery["workspaceItemId"])))).ToString();
            }
        }
    }
}
