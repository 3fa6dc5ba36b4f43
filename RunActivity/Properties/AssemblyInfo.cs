// The tests reach the viewer's internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
