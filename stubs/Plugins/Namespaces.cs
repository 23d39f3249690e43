// Stand-ins for DOTween (DG.Tweening) and Anti-Cheat Toolkit (CodeStage.AntiCheat.Storage): the game imports
// their namespaces and calls nothing in them.
namespace DG.Tweening { internal static class Imported { } }
namespace CodeStage.AntiCheat.Storage { internal static class Imported { } }
