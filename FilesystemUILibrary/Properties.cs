using System.Runtime.CompilerServices;

// the tests reach the work of the utilities that their dialogs wrap
[assembly: InternalsVisibleTo("Tests")]
