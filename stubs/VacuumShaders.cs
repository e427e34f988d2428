// Stand-in for the curved-world shader package: the renderer's, and nothing calls it.
namespace VacuumShaders.CurvedWorld { }
