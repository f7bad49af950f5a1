using System.Runtime.CompilerServices;

// the tests reach ConnectionsDataProvider, internal as written
[assembly: InternalsVisibleTo("Tests")]
