/*
 * Loads character models from asset bundles and keeps every model it builds so they can be
 * released later. Both load paths download three bundles, for animation, model and texture, named
 * from the model ID or from an avatar key, then load the prefab and wrap it in a
 * battle.CharaModel. The player path also picks the model type from the avatar type or a costume
 * and may equip parts through the model's ChrEquip, delaying the callback until those loads
 * finish.
 */
using System.Collections.Generic;
using UnityEngine;

namespace chr
{
	public class ChrLoader : TSingleton<ChrLoader>
	{
		readonly string FormatAnm		= "main_n/chr/chr_{0}_anm.dat";
		readonly string FormatMdl		= "main_c/chr/chr_{0}_mdl.dat";
		readonly string FormatTxt		= "main_c/chr/chr_{0}_txt.dat";

		private List<battle.CharaModel> m_chr_models = new List<battle.CharaModel>();

		public void Release()
		{
			ReleaseAllChrModels();

			// Models are released before the singleton instance is deleted.
			TSingleton<ChrLoader>.delete();
		}

		public void ReleaseChrModel(battle.CharaModel chr_model)
		{
			battle.CharaModel	model	= chr_model;
			if(model == null)
			{
				return;
			}
			// Releases each tracked entry equal to the model, then drops those entries; an
			// untracked model is left alone.
			m_chr_models.ForEach(a => { if(a == model) { a.Release(); } });
			m_chr_models.RemoveAll(a => { return a == model; });
		}
		public void ReleaseAllChrModels()
		{
			m_chr_models.ForEach(a => { a.Release(); });
			m_chr_models.Clear();
		}

		public void ReleaseAnimClips()
		{
			m_chr_models.ForEach(a => { a.Control.ClearAnimeClip(); });
		}

		public void	LoadRequestResidentPlayerAll()
		{
		}

		public void LoadChrModelAsync(string modelID, System.Action<battle.CharaModel> callback)
		{
			// A no-op callback lets every exit below report through it, with null on each failure.
			if (callback == null)
				callback = (m) => {  };

			if (string.IsNullOrEmpty(modelID))
			{
				callback(null);
				return;
			}

			FileLoader loader = ServiceLocator<FileLoader>.instance;
			if (loader == null)
			{
				callback(null);
				return;
			}

			// Bundle読み込みパスの生成
			var downloads = new List<string>();
			string name_anm = modelID;
			string name_mdl = modelID;
			// Ids starting with 'p' use their first six characters for all three bundles, ids
			// starting with 'e' their first seven for the animation bundle only; other ids are
			// used whole.
			if (modelID[0] == 'p')
			{
				name_anm = name_mdl = modelID.Substring(0, 6);
			}
			if (modelID[0] == 'e')
			{
				name_anm = modelID.Substring(0, 7);
			}
			downloads.Add(string.Format(FormatAnm, name_anm));
			downloads.Add(string.Format(FormatMdl, name_mdl));
			downloads.Add(string.Format(FormatTxt, name_mdl));

			loader.DownloadBundlesAsync(downloads.ToArray(), 0, (success) =>
			{
				if (!success)
				{
					callback(null);
					return;
				}

				loader.loadAsync(GetChrModelPath(modelID), (path, obj) => 
				{
					if (obj == null)
					{
						Dbg.LogError("LoadCharModelAsync() : load failed ... " + path);
						callback(null);
						return;
					}

					var model = new battle.CharaModel();
					if (!model.Initialize(obj))
					{
						Dbg.LogError("LoadCharModelAsync() : CharaModel.Initialize() failed.");

						callback(null);
						return;
					}
					// Only models that initialized are tracked.
					m_chr_models.Add(model);

					callback(model);
				});
			});
		}

		public void LoadPlayerModelAsync(ARTHUR_TYPE arthurType, int costumeID, System.Action<battle.CharaModel> callback)
		{
			LoadPlayerModelAsync(arthurType, costumeID, null, false, callback);
		}

		private int GetBaseModelType(ARTHUR_TYPE arthurType)
		{
			switch (arthurType) {
			case ARTHUR_TYPE.MERCENARY:		return 101;
			case ARTHUR_TYPE.MILLIONAIRE:	return 102;
			case ARTHUR_TYPE.THIEF:			return 201;
			case ARTHUR_TYPE.SINGER:		return 202;
			default:
				break;
			}
			return 0;
		}

		public void LoadPlayerModelAsync(ARTHUR_TYPE arthurType, int costumeID, int[] partsIDs, bool waitComplete, System.Action<battle.CharaModel> callback)
		{
			if (callback == null)
				callback = (m) => {  };

			// Only avatar type values 1 to 4 are accepted.
			if (!(0 < (int)arthurType && (int)arthurType < 5))
			{
				callback(null);
				return;
			}

			FileLoader loader = ServiceLocator<FileLoader>.instance;
			if (loader == null)
			{
				callback(null);
				return;
			}

			// コスチューム外した状態
			if( costumeID < 0 ){
				costumeID = 0;
				var data = TSingleton<DefaultPartsContainer>.instance.getData(arthurType);
				if(data != null)
				{
					partsIDs	= data.parts_ids;
				}
			}

			int modelType = GetBaseModelType(arthurType);

			// A known costume overrides the base model type and discards all parts.
			if (costumeID > 0 && TSingleton<CostumeContainer>.instance != null)
			{
				var data = TSingleton<CostumeContainer>.instance.getData(costumeID);
				if (data != null)
				{
					modelType = data.model_id;

					// コスチュームの場合は、パーツは無効とする
					partsIDs = null;
				}
			}

			// Bundle読み込みパスの生成
			var downloads = new List<string>();
			// The bundle key uses the hundreds: model type 102 gives avt_001, 201 gives avt_002.
			string modelKey = string.Format("avt_{0:D3}", modelType / 100);
			downloads.Add(string.Format(FormatAnm, modelKey));
			downloads.Add(string.Format(FormatMdl, modelKey));
			downloads.Add(string.Format(FormatTxt, modelKey));

			loader.DownloadBundlesAsync(downloads.ToArray(), 0, (success) =>
			{
				// A failed costume download retries once with costume 0 and the base model,
				// keeping partsIDs as already set; a failed download with no costume still goes on
				// to load.
				if (!success && 0 < costumeID)
				{
					LoadPlayerModelAsync(arthurType, 0, partsIDs, waitComplete, callback);
				}
				else
				{
					ChrModelLoader.LoadAsync(null, modelType, (obj) =>
					{										
						var model = new battle.CharaModel();
						if (!model.Initialize(obj, arthurType, modelType))
						{
							callback(null);
							return;
						}
						m_chr_models.Add(model);

						if (partsIDs != null && model.ChrEquip != null)
						{
							bool hasRequest	 = false;
							bool plrOnlyFlag = true;

							int partsCount = partsIDs.Length;
							for (int i = 0; i < partsCount; ++i)
							{
								if (model.ChrEquip.RequestEquip(partsIDs[i]))
									hasRequest = true;
									
								if (partsIDs[i] > 50)
									plrOnlyFlag = false;
							}

							// If no part id exceeds 50, waitComplete is forced on, so any queued
							// equip delays the callback.
							if (plrOnlyFlag)
							{
								waitComplete = true;
							}

							if (hasRequest && waitComplete)
							{
								// The callback clears itself after its first use, so the model is
								// delivered once.
								model.ChrEquip.completeCallback = () =>
								{
									callback(model);
									model.ChrEquip.completeCallback = null;
								};
							}
						}

						// プレイヤー専用データを設定したのでセット
						model.motion_data.arthur_type = arthurType;
						model.motion_data.costume_mask = costumeID;

						// When a completion callback was set, it delivers the model later;
						// otherwise (or with no equip controller) it is delivered now.
						if (model.ChrEquip == null || model.ChrEquip.completeCallback == null) {
							callback(model);
						}
					});
				}
			});
		}

		/// <summary>
		/// Example: modelID p123456_x gives
		/// 01_Character_Assets/player/p12345/prefab/p123456_x_pack; a 'sphere/' part is removed
		/// from the id and placed under the player or enemy folder.
		/// </summary>
		private string GetChrModelPath(string modelID)
		{
			string subpath = string.Empty;
			if (modelID.Contains("sphere"))
			{
				subpath = "sphere/";
				modelID = modelID.Replace("sphere/", null);
			}

			if (modelID[0] == 'p')
			{
				subpath = "player/" + subpath + modelID.Substring(0, 6);
			}
			else if (modelID[0] == 'e')
			{
				subpath = "enemy/" + subpath + modelID.Substring(0, 7);
			}

			return "01_Character_Assets/" + subpath + "/prefab/" + modelID + "_pack";
		}
	}
}
