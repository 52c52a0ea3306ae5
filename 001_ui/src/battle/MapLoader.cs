/*
 * Singleton that loads stage map assets asynchronously and keeps each resulting MapModel in a
 * list, so models can be found by map id or index and released later. The callback receives null,
 * and nothing is added, when the path is empty, no FileLoader is registered, or the asset did not
 * load. Field maps also load a "_filter" asset before their FieldMapModel is created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace battle
{
	public class MapLoader : TSingleton<MapLoader>
	{
		private List<MapModel> m_map_models = new List<MapModel>();

		public void Release()
		{
			this.ReleaseAllMapModels();
			// Models are released before the singleton instance is deleted.
			TSingleton<MapLoader>.delete();
		}

		public void ReleaseMapModel(MapModel target)
		{
			var model = target;
			if (model == null) { return; }

			// Every entry equal to the target is released, and then all such entries are removed
			// from the list.
			this.m_map_models.ForEach(m =>
			{
				if (m == model) { m.Release(); }
			});

			this.m_map_models.RemoveAll(m => (m == model));
		}

		public void ReleaseAllMapModels()
		{
			this.m_map_models.ForEach(m => m.Release());
			this.m_map_models.Clear();
		}

		public MapModel GetMapModel(int id)
		{
			var map_id = id;
			// Returns the first model with that id, or null if there is none.
			return this.m_map_models.Find(m => m.MapId == map_id);
		}

		public MapModel GetMapModelFromIndex(int index)
		{
			if (index >= this.m_map_models.Count) { return null; }
			return this.m_map_models[index];
		}

		public void LoadMapModelAsync(int id, Action<MapModel> on_loaded)
		{
			var callback = on_loaded;
			var map_id = id;

			var path = this.GetMapModelPath(map_id, false);

			this.LoadMapModelObjAsync(path, obj =>
			{
				if (obj == null)
				{
					if (callback != null) { callback(null); }
					return;
				}

				var model = new MapModel();
				model.Initialize(map_id, obj);
				this.m_map_models.Add(model);
				if (callback != null) { callback(model); }
			});
		}

		public void LoadFieldMapModelAsync(int id, Action<FieldMapModel> on_loaded)
		{
			var callback = on_loaded;
			var map_id = id;

			var path = this.GetMapModelPath(map_id, true);

			this.LoadMapModelObjAsync(path, loaded =>
			{
				var obj = loaded;
				if (obj == null)
				{
					if (callback != null) { callback(null); }
					return;
				}

				var filter_path = path + "_filter";

				// The FieldMapModel is created whatever this load returns; a null filter_obj
				// simply leaves it without a filter.
				ServiceLocator<FileLoader>.instance.loadAsync(filter_path, (filter_name, filter_obj) =>
				{
					var model = new FieldMapModel();
					model.Initialize(map_id, obj, filter_obj);
					this.m_map_models.Add(model);
					if (callback != null) { callback(model); }
				}, null, 0, false);
			});
		}

		private void LoadMapModelObjAsync(string load_path, Action<UnityEngine.Object> on_loaded)
		{
			var callback = on_loaded;
			var path = load_path;

			if (string.IsNullOrEmpty(path))
			{
				if (callback != null) { callback(null); }
				return;
			}

			if (ServiceLocator<FileLoader>.instance == null)
			{
				if (callback != null) { callback(null); }
				return;
			}

			ServiceLocator<FileLoader>.instance.loadAsync(path, (name, obj) =>
			{
				if (callback != null) { callback(obj); }
			}, this, 0, false);
		}

		private string GetMapModelPath(int map_id, bool is_field)
		{
			// For example, map_id 12 as a field gives "02_Map_Assets/Stage/Stage_00012/sf_00012",
			// and as a battle map it ends in "sb_00012" instead.
			var app_path = "02_Map_Assets/Stage/Stage_{0:d5}/";
			var file_path = "{0}_{1:d5}";
			var sf_sb = (is_field) ? "sf" : "sb";

			var a_file_path = string.Format(app_path, map_id);
			var b_file_path = string.Format(file_path, sf_sb, map_id);

			return a_file_path + b_file_path;
		}
	}
}
