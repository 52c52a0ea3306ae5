/*
 * Remembers the last menu tab, with sizeof_ITEM meaning none, and a battle page.
 */
namespace menu
{
	public class Menu_LastSelectedItem
	{
		public ITEM item = ITEM.sizeof_ITEM;

		public Menu_BattleItem.PAGE battle_page;
	}
}
