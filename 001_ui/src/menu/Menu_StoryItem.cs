/*
 * Story menu item that only holds new and lock badge pops for the inspector, adding no behavior.
 */
using UnityEngine;
using proto;

namespace menu
{
public class Menu_StoryItem : Menu_Item
{
	[SerializeField]
	private Menu_Pop m_pop_new;

	[SerializeField]
	private Menu_Pop m_pop_lock;
}
}
