// The tests reach the viewer's internal parts.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
