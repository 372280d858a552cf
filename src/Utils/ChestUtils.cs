/*
 * Extension method that builds a chest's short reward text from its first constant reward.
 */
using System.Linq;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;


namespace ru.alvivex.multiplayer_cars.Utils
{
    public static class ChestUtils
    {
        public static string GetFirstItemDescription(this ChestStaticData chest)
        {
            // First throws when ConstantReward is empty. The amount text and the resource name are
            // joined with no separator.
            ChestPartItem item = chest.ConstantReward.First();
            var resource = GameManager.instance.Static.GetResourceByIdent(item.Ident);
            return item.StringAmount + resource.Name;
        }
    }

    
}
