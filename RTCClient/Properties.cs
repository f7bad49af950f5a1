using System.Runtime.CompilerServices;

// "package access only, mainly for test" (TeamRepositoryClient): the tests reach the internal members.
[assembly: InternalsVisibleTo("Tests")]
