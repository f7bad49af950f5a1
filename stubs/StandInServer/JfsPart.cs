// STAND-IN (see StandInServer.cs): the JFS discovery documents of the team server, in RDF/XML, computed from
// its own URL and routes. rootservices names each service by an element in the JFS namespace with its URL in
// rdf:resource; the operations document lists the modelled service methods the server answers as jfs:Operation
// (jfs:id "<service>.<method>", URI in rdf:about). The stand-in is its own security server (its
// security_rootservices is its own rootservices) and runs no long operations, so it names no report service.
using System.Linq;
using System.Xml.Linq;

namespace com.ibm.team.stubs
{
    public class JfsPart : IServerPart
    {
        private const string OPERATIONS = "jfs/operations";
        private static readonly XNamespace Rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private static readonly XNamespace Jfs = "http://jazz.net/xmlns/prod/jazz/jfs/1.0/";

        private StandInServer server;

        public void Register(StandInServer server)
        {
            this.server = server;
            server.Route("rootservices", RootServices);
            server.Route(OPERATIONS, Operations);
        }

        private object RootServices(Request request)
        {
            server.RequireUser(request);
            return Document(new XElement(Rdf + "Description", new XAttribute(Rdf + "about", server.Url + "rootservices"),
                Service("security_rootservices", "rootservices"),
                Service("project_area_service_uri", "service/" + ProcessPart.VS_SERVICE + "/AllProjectAreas"),
                Service("operation_entry_uri", OPERATIONS)));
        }

        private object Operations(Request request)
        {
            server.RequireUser(request);
            return Document(new XElement(Rdf + "RDF", server.RoutePaths.Where(p => p.StartsWith("service/")).OrderBy(p => p)
                .Select(p => new XElement(Jfs + "Operation", new XAttribute(Rdf + "about", server.Url + p),
                    new XElement(Jfs + "id", p.Substring("service/".Length).Replace('/', '.'))))));
        }

        private XElement Service(string name, string path)
        {
            return new XElement(Jfs + name, new XAttribute(Rdf + "resource", server.Url + path));
        }

        private static string Document(XElement root)
        {
            root.Add(new XAttribute(XNamespace.Xmlns + "rdf", Rdf.NamespaceName), new XAttribute(XNamespace.Xmlns + "jfs", Jfs.NamespaceName));
            return new XDeclaration("1.0", "UTF-8", null) + root.ToString();
        }
    }
}
