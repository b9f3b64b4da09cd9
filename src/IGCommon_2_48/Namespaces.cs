// Namespaces that files still import but that hold no type any more. Each is declared empty so the
// using lines resolve.

namespace LordeLix.IGSSlots_2_48 { }

namespace LordeLix.IGNetworkEvent_42 { }

namespace LordeLix.Utills { }

namespace ValviRelUtilities { }

namespace LordeLix.IGCommon_2_48.UI { }

namespace LordeLix.IGCommon_2_48.IntegrationModule { }

namespace LordeLix.IGCommon_2_48.Scanner { }

namespace LordeLix.IGCommon_2_48.Scanner.NewGeneration { }

namespace LordeLix.IGCommon_2_48.GameVisualEffects { }

// Imported by AlphaManagerValues.cs and AlphaManager_Types.cs, which use nothing from it; the game
// folder that fills it may be out of the build.
namespace LordeLix.GulliversReels.AppCommon { }
