// The ITG library names are the LORVAREN classes under their older names. The aliases make the
// short names mean the same types everywhere (an ITGField is a LORVARENField); the subclasses give
// the fully written names ITGCommon.ITGCommon_ITGenetic.X, which reach the same static members.
global using ITGNetworker = LORVARENNetworker;
global using ITGField = LORVARENField;
global using ITGMoney = LORVARENMoney;
global using ITGGameAttributes = LORVARENGameAttributes;
global using ITGDataStore = LORVARENDataStore;
global using ITGUtils = LORVARENUtils;

namespace ITGCommon.ITGCommon_ITGenetic
{
    public class ITGNetworker : LORVARENNetworker
    {
    }

    public class ITGGameAttributes : LORVARENGameAttributes
    {
    }
}
