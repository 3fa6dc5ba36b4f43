// The tests reach the consist editor's internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
