// Namespaces that the game's files import but whose other types are not part of this code.
namespace Tormenex { }
namespace ServerStuff { }
namespace EcRandomization { }
namespace Source.Scripts.GenerationLogic { }
namespace Match3.Match3 { }
namespace Assets.Scripts.Match3.Admin { }
namespace AssemblyCSharp { }
namespace Assets.Scripts.UI.Windows { }
namespace Assets.Scripts.Match3.Editor { }
namespace SelriRex.Analitics { }
namespace Match3Core.ECS.Game.Stuff { }
namespace Match3Core.GameAnalytic { }
namespace Assets.Helpers { }
namespace UI { }
namespace Assets.Scripts.Ui.Windows { }
namespace Match3.Debugging { }
namespace Extensions { }
