// Stand-in for the MetroFramework UI library, which no NuGet source here serves. API.cs imports
// these two namespaces and calls nothing in them, so they are declared empty.
namespace MetroFramework.Components { }
namespace MetroFramework.Controls { }
