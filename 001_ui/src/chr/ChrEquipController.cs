/*
 * Equips and removes avatar parts on a ChrModel through a queue of requests. RequestEquip and
 * RequestRemove update m_equip_state, the logical per-slot equipment, at once and enqueue a
 * Request; Update calls ExecRequest, which takes one request per call and is blocked while
 * m_loading is set. An equip loads its parts asynchronously through ChrPartsLoader, and
 * OnLoadComplete attaches them, records them in m_equip_parts, rebuilds the node list, fires
 * completeCallback once the queue is empty and starts the next request. Slot masks are bit sets
 * over Slot, handled by the Extension helpers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace chr
{
	[System.Serializable]
	public class PartsElement
	{
		public GameObject		src_model;
		public string			name;
		public string			target_node = null;
		public int				mesh_index = 0;
		public Texture2D		src_texture = null;
		public bool				active = true;
		public Vector3			offset = Vector3.zero;
	}

	[System.Serializable]
	public class PartsProperty
	{
		public int							item_id = 0;
		public SlotMask						slot_mask = 0;
		public List<PartsElement>			elements = new List<PartsElement>();

		/// <summary>
		/// Equality and hash use only item_id, so two properties for the same item compare equal
		/// whatever their elements.
		/// </summary>
		public override bool Equals(object obj)
		{
			PartsProperty prop = obj as PartsProperty;
			if (prop == null)
				return false;

			return (item_id == prop.item_id);
		}

		public override int GetHashCode()
		{
			return item_id;
		}
	}

	public static class Extension
	{
		public static bool IsValid(this Slot slot)
		{
			return ((slot != Slot.Invalid) && (slot != Slot.NumElements));
		}

		/// <summary>
		/// For example a Slot value of 3 gives 8; invalid slots give 0, so IsContain is false for
		/// them.
		/// </summary>
		public static int ToBitMask(this Slot slot)
		{
			if (IsValid(slot))
				return (1 << (int)slot);
	
			return 0;
		}

		/// <summary>
		/// Feeds the slot number in attribute file names; any other slot gives 999.
		/// </summary>
		public static int ToPartID(this Slot slot)
		{
			switch (slot) {
            	case Slot.Face:         return 10;
            	case Slot.Head:         return 20;
            	case Slot.UpperBody:    return 30;
            	case Slot.LowerBody:    return 40;
            	case Slot.Weapon:       return 50;
            	case Slot.AccHead:      return 60;
            	case Slot.AccBack:      return 70;
            	case Slot.AccHip:       return 80;
            	default:                return 999;
			}
		}

		public static bool IsContain(this SlotMask mask, Slot slot)
		{
			return (((int)mask & ToBitMask(slot)) != 0);
		}

		/// <summary>
		/// Returns the lowest-numbered slot in the mask, so a multi-slot item is keyed by its first
		/// slot; a mask of 0b0110 gives slot 1, an empty mask gives Invalid.
		/// </summary>
		public static Slot GetTargetSlot(this SlotMask mask)
		{
			for (int i = 0; i < (int)Slot.NumElements; ++i)
			{
				if (IsContain(mask, (Slot)i))
					return (Slot)i;
			}
			return Slot.Invalid;
		}

		/// <summary>
		/// Checks direct children first, then with deepFind searches each child's subtree
		/// depth-first, returning the first match.
		/// </summary>
		public static GameObject Find(this GameObject root, string name, bool deepFind)
		{
			Transform result = root.transform.FindChild(name);
			if (result != null)
				return result.gameObject;
			
			if (deepFind)
			{
				foreach (Transform child in root.transform)
				{
					GameObject found = Find(child.gameObject, name, true);
					if (found != null)
						return found;
				}
			}
			
			return null;
		}
	}

	public class ChrEquipController : MonoBehaviour
	{
		private class Request
		{
			public enum Type
			{
				Equip,
				Remove,
			}

			public Type		type;
			public int		item_id;
			public Slot		slot = Slot.Invalid;

			public Request(int item_id)
			{
				this.type		= Type.Equip;
				this.item_id	= item_id;
			}

			public Request(Slot slot)
			{
				this.type	= Type.Remove;
				this.slot	= slot;
			}
		}

		private ChrModel m_target = null;
		private static int LOAD_PRIORITY_HIGH = 10;
		private static int LOAD_PRIORITY_LOW = 20;
		private bool m_loading = false;

		public delegate void OnComplete();
		private OnComplete m_callback = null;
		public OnComplete completeCallback { get { return m_callback; } set { m_callback = value; } }

		/// <summary>
		/// m_equip_state changes when a request is made, m_equip_parts only when parts are actually
		/// attached; an item covering several slots sits under each of them.
		/// </summary>
		private Dictionary<Slot, AvatarPartsCsvData> m_equip_state = new Dictionary<Slot, AvatarPartsCsvData>();
		private Dictionary<Slot, PartsProperty>	m_equip_parts = new Dictionary<Slot, PartsProperty>();
		private LinkedList<Request> m_req_list = new LinkedList<Request>();

		private void Awake()
		{
			// Every slot gets a key here, so the dictionary indexers used elsewhere do not throw
			// for any slot in range.
			for (int i = 0; i < (int)Slot.NumElements; ++i)
			{
				m_equip_state[(Slot)i]	= null;
				m_equip_parts[(Slot)i]	= null;
			}
		}

		private void Start()
		{
			SetTarget(this.GetComponent<ChrModel>());
		}

		void Update()
		{
			ExecRequest();
		}

		public void SetTarget(ChrModel target)
		{
			if (m_target != target)
			{
				m_target = target;

				m_target.ResetAll();

				for (int i = 0; i < (int)Slot.NumElements; ++i)
				{
					Slot slot = (Slot)i;
					// Each remembered item is queued once, from the slot GetTargetSlot names, so
					// items spanning several slots are not loaded twice on the new target.
					if (m_equip_state[slot] != null && m_equip_state[slot].slot_mask.GetTargetSlot() == slot)
						m_req_list.AddLast(new Request(m_equip_state[slot].id));
				}

				// Nodeリスト再作成
		        var nodeList = this.gameObject.GetComponent<ModelNodeList>();
		        if (nodeList != null)
		        {
		            nodeList.SetNodeList();
		        }
			}
		}

		public AvatarPartsCsvData GetEquipItem(Slot slot)
		{
			if (!slot.IsValid())
				return null;
				
			return m_equip_state[slot];
		}

		public bool RequestEquip(int item_id)
		{
			int[] tmp = { };
			return RequestEquip(item_id, ref tmp);
		}

		public bool RequestEquip(int item_id, ref int[] out_states)
		{
			if (item_id == 0)
				return false;

			AvatarPartsCsvData csvdata = TSingleton<AvatarPartsContainer>.instance.getData(item_id);
			if (csvdata == null)
				return false;

			Slot slot = csvdata.slot_mask.GetTargetSlot();
			// Re-equipping the item already in its first slot succeeds without queuing anything.
			if (m_equip_state[slot] != null && item_id == m_equip_state[slot].id)
				return true;

			// 対象スロットに装着されているパーツを外す
			for (int i = 0; i < (int)Slot.NumElements; ++i)
			{
				// For each slot the new item covers, the occupant is cleared from every slot it
				// covers, then the new item is stored; a two-slot occupant overlapping in one slot
				// therefore loses both.
				if (csvdata.slot_mask.IsContain((Slot)i))
				{
					AvatarPartsCsvData other = m_equip_state[(Slot)i];
					if (other != null)
					{
						for (int j = 0; j < (int)Slot.NumElements; ++j)
						{
							if (other.slot_mask.IsContain((Slot)j))
							{
								m_equip_state[(Slot)j] = null;
							}
						}
					}
					m_equip_state[(Slot)i] = csvdata;
				}
			}

    	    // The logical state is already final here; the model itself changes only when
    	    // ExecRequest reaches this request.
    	    m_req_list.AddLast(new Request(item_id));

			if (out_states != null)
				GetStates(ref out_states);

    	    return true;
		}

		public bool RequestRemove(Slot slot)
		{
			int[] tmp = { };
			return RequestRemove(slot, ref tmp);
		}
		
		public bool RequestRemove(Slot slot, ref int[] out_states)
		{
			if (!slot.IsValid())
				return false;

			AvatarPartsCsvData csvdata = m_equip_state[slot];
			if (csvdata != null)
			{
				for (int j = 0; j < (int)Slot.NumElements; ++j)
				{
					if (csvdata.slot_mask.IsContain((Slot)j))
					{
						m_equip_state[(Slot)j] = null;
					}
				}
				
				m_req_list.AddLast(new Request(slot));

				// Runs the queue at once, but only if no load is in progress; otherwise the
				// removal waits. An empty slot still returns true.
				ExecRequest();
			}
			
			if (out_states != null)
				GetStates(ref out_states);

			return true;
		}

		public bool RequestRemoveAll()	
		{
			int[] tmp = { };
			return RequestRemoveAll(ref tmp);
		}

		public bool RequestRemoveAll(ref int[] out_states)	
		{
			for (int i = 0; i < (int)Slot.NumElements; ++i)
			{
				if (!RequestRemove((Slot)i, ref out_states))
					return false;
			}
			return true;
		}

		public bool GetStates(ref int[] out_states)
		{
			if (out_states == null)
				return false;

			// Fills as many entries as out_states holds, so its length must not exceed the number
			// of slots.
			int slotCount = out_states.Length;
			for (int i = 0; i < slotCount; ++i)
			{
				AvatarPartsCsvData data = m_equip_state[(Slot)i];
				out_states[i] = (data != null) ? data.id : 0;
			}
			return true;
		}

		private void ExecRequest()
		{
			// While a load is pending nothing is dequeued; OnLoadComplete or a later Update
			// resumes.
			if (m_loading)
				return;

			if (m_req_list.Count == 0)
				return;

			Request req = m_req_list.First.Value;
			m_req_list.RemoveFirst();

			switch (req.type)
			{
				case Request.Type.Equip:
				EquipParts(req.item_id);
				break;

				case Request.Type.Remove:
				RemoveParts(req.slot);
				break;
			}
		}

		private void EquipParts(int item_id)
		{
			if (m_target == null)
				return;

			AvatarPartsCsvData csvdata = TSingleton<AvatarPartsContainer>.instance.getData(item_id);
			if (null == csvdata)
				return;

			PartsProperty prop = new PartsProperty
			{
				item_id		= csvdata.id,
				slot_mask	= csvdata.slot_mask
			};

			string data_path = "01_Character_Assets/player/" + GetAttributeFileName(csvdata, m_target.model_type);

			int load_priority = (item_id < 50) ? LOAD_PRIORITY_HIGH : LOAD_PRIORITY_LOW;

			m_loading = true;
			ChrPartsLoader.LoadAsync(this.gameObject, prop, data_path, load_priority, OnLoadComplete);
		}

		private void RemoveParts(Slot slot)
		{
			if (!slot.IsValid())
				return;

			if (m_target == null)
				return;

			PartsProperty prop = m_equip_parts[slot];
			if (null == prop)
				return;

			// Clears every slot the attached property covers, not only the given one.
			for (int i = 0; i < (int)Slot.NumElements; ++i)
			{
				if (prop.slot_mask.IsContain((Slot)i))
				{
					m_target.Reset((Slot)i);

					m_equip_parts[(Slot)i] = null;
				}
			}

            // Nodeリスト再作成
            var nodeList = this.gameObject.GetComponent<ModelNodeList>();
            if (nodeList != null)
            {
                nodeList.SetNodeList();
            }
		}

		private void OnLoadComplete(PartsProperty prop)
		{
			m_loading = false;

			if (m_target == null)
				return;

			if (prop == null)
				return;

			// A property without elements only clears its slots; otherwise old parts are removed
			// and detached before the new ones attach.
			if (prop.elements.Count == 0)
			{
				for (int i = 0; i < 16; ++i)
				{
					if (prop.slot_mask.IsContain((Slot)i))
						RemoveParts((Slot)i);
				}
			}
			else
			{
				for (int i = 0; i < 16; ++i)
				{
					if (prop.slot_mask.IsContain((Slot)i))
					{
						RemoveParts((Slot)i);
						m_target.Detach((Slot)i);
					}
				}

				// On a failed attach nothing is recorded and no callback fires; the queue
				// continues from the next Update since m_loading is already false.
				if (!m_target.Attach(prop))
					return;

				for (int i = 0; i < 16; ++i)
				{
					if (prop.slot_mask.IsContain((Slot)i))
						m_equip_parts[(Slot)i] = prop;
				}
			}

            // Nodeリスト再作成
            var nodeList = this.gameObject.GetComponent<ModelNodeList>();
            if (nodeList != null)
            {
                nodeList.SetNodeList();
            }

			// completeCallback fires only when no requests remain queued.
			if (m_req_list.Count == 0)
			{
				if (m_callback != null)
					m_callback();
			}

			ExecRequest();
		}

		/// <summary>
		/// Example: costume_id 10203, empty attr and a Head item with id 123 give
		/// avt_102/020/Attributes/attr_102_03_020_00123.csv. A set attr replaces the file name and
		/// the per-slot directory, and is itself used as format text.
		/// </summary>
		private string GetAttributeFileName(AvatarPartsCsvData csv, int costume_id)
		{
			if (csv == null)
				return null;
				
			string dir		= "avt_{0:D3}/";
			string file		= "attr_{0:D3}_{1:D2}_{2:D3}_{3:D5}";
			string ext		= ".csv";

			if (string.IsNullOrEmpty(csv.attr))
				dir += "{2:D3}/Attributes/";
			else
				file = csv.attr;
			
			int major_id	= costume_id / 100;
			int minor_id	= costume_id % 100;
			int slot_id		= csv.slot_mask.GetTargetSlot().ToPartID();

			return string.Format(dir + file + ext, major_id, minor_id, slot_id, csv.id);
		}
	}

}
