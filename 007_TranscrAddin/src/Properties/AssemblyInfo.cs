using System.Runtime.CompilerServices;

// The tests reach the add-in's internal logic below its WPF user interface.
[assembly: InternalsVisibleTo("Program.Tests")]
