using System.Collections.Generic;
using rhyme;
using UnityEngine;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class EffectAndDataTests
	{
		static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 1e-3f; }
		static bool Near(Quaternion a, Quaternion b) { return Mathf.Abs(Quaternion.Dot(a, b)) > 0.999999f; }

		// Each particle is turned to face its velocity; rotation over lifetime on one shared axis adds a roll.
		[Fact]
		public void ParticlesFaceTheirVelocityAndRollOnlyWithSharedAxisRotation()
		{
			GameObject go = new GameObject("particles");
			ParticleSystem ps = go.AddComponent<ParticleSystem>();
			ParticleLookAtVelocity look = go.AddComponent<ParticleLookAtVelocity>();
			var set = new ParticleSystem.Particle[3];
			set[0].velocity = new Vector3(1f, 0f, 0f);
			set[1].rotation3D = new Vector3(0f, 0f, 33f);	// standing still: keeps its rotation
			set[2].velocity = new Vector3(0f, 0f, 2f); set[2].angularVelocity = 30f; set[2].lifetime = 2f;
			ps.SetParticles(set, 3);
			var got = new ParticleSystem.Particle[3];
			System.Func<int, Quaternion> rot = i => { ps.GetParticles(got); return Quaternion.Euler(got[i].rotation3D); };
			EngineLoop.Step();
			Assert.True(Near(new Vector3(1f, 0f, 0f), rot(0) * Vector3.forward));
			Assert.Equal(new Vector3(0f, 0f, 33f), got[1].rotation3D);
			Assert.True(Near(Quaternion.identity, rot(2)));
			ParticleSystem.RotationOverLifetimeModule mod = ps.rotationOverLifetime;
			mod.enabled = true; EngineLoop.Step();
			Assert.True(Near(Quaternion.AngleAxis(30f, Vector3.forward), rot(2)));
			look.screwRotation = true; EngineLoop.Step();	// the roll grows with lifetime: 30 * (2 + 1)
			Assert.True(Near(Quaternion.AngleAxis(90f, Vector3.forward), rot(2)));
			mod.separateAxes = true; EngineLoop.Step();
			Assert.True(Near(Quaternion.identity, rot(2)));
			Object.Destroy(go); EngineLoop.Step();
		}

		// Screen mode lies parallel to the screen, Camera mode points at the camera; disabling resets only a driven object.
		[Fact]
		public void BillboardTurnsToTheMainCameraAndResetsOnDisable()
		{
			GameObject cam = new GameObject("billboard camera");
			cam.tag = "MainCamera"; cam.AddComponent<Camera>();
			cam.transform.position = new Vector3(0f, 0f, -10f);
			cam.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
			GameObject go = new GameObject("billboard");
			go.transform.position = new Vector3(3f, 0f, 0f);
			TransformBillboard bb = go.AddComponent<TransformBillboard>();
			try
			{
				EngineLoop.Step();
				Assert.True(Near(-cam.transform.forward, go.transform.forward));
				bb.lookAtTarget = TransformBillboard.LookAtTarget.Camera; EngineLoop.Step();
				Assert.True(Near((cam.transform.position - go.transform.position).normalized, go.transform.forward));
				Quaternion before = go.transform.rotation;
				go.transform.position = cam.transform.position; EngineLoop.Step();	// no direction: left as it was
				Assert.True(Near(before, go.transform.rotation));
				go.SetActive(false);
				Assert.True(Near(go.transform.localRotation, Quaternion.identity) && bb.targetCamera == null);
				// With no camera hook nothing is driven, and disabling keeps the authored rotation.
				TransformModifierBase.GetTargetCamera = null;
				go.transform.localRotation = Quaternion.Euler(0f, 45f, 0f);
				go.SetActive(true); EngineLoop.Step(); go.SetActive(false);
				Assert.True(Near(Quaternion.Euler(0f, 45f, 0f), go.transform.localRotation));
			}
			finally
			{
				TransformModifierBase.GetTargetCamera = TransformModifierBase.DefaultGetTargetCamera;
				Object.Destroy(go); Object.Destroy(cam); EngineLoop.Step();
			}
		}

		// An npc_ai.csv row whose situation has no rule fails the load: initialize's callback gets false, the
		// container stays uninitialized, and a later initialize with a good file loads it.
		[Fact]
		public void NpcAiRowWithoutASituationRuleReportsFailure()
		{
			const string Rules = "Container/npc_ai/npc_ai_situation_param_rule.csv", Rows = "Container/npc_ai/npc_ai.csv";
			ServiceLocator<FileLoader>.instance.initialize();
			AssetRegistry.RegisterText(Rules, "#situation,params\nSELF_HP_DOWN,VALUE\n");
			AssetRegistry.RegisterText(Rows, "#id,type,situation\n1,MOB,OTHER_MEMBER_HP_DOWN,5\n");
			var results = new List<bool>();
			try
			{
				TSingleton<NpcAISituationParamRuleContainer>.Instance.clear(); TSingleton<NpcAIDataContainer>.Instance.clear();	// a login may have loaded the shipped files
				Assert.True(TSingleton<NpcAISituationParamRuleContainer>.Instance.initialize());
				NpcAIDataContainer ai = TSingleton<NpcAIDataContainer>.Instance;
				ai.initialize(results.Add);
				Assert.True(results.Count == 1 && !results[0] && !ai.initialized);
				AssetRegistry.RegisterText(Rows, "#id,type,situation\n1,MOB,SELF_HP_DOWN,5\n");
				ai.initialize(results.Add);	// the failed load left it free to try again
				Assert.Equal(new[] { false, true }, results.ToArray());
				Assert.Equal(5L, ai.npc_ai_datacontainer[0].situation_param[0]);
			}
			finally
			{
				TSingleton<NpcAIDataContainer>.Instance.release();
				TSingleton<NpcAISituationParamRuleContainer>.Instance.release();
				// The shipped files again for the tests after (the host's Resources, where the simulator's battle reads its NPC AI).
				foreach (string f in new[] { Rules, Rows }) AssetRegistry.RegisterText(f, System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", f)));
				ServiceLocator<FileLoader>.delete(); ServiceLocator<ServiceLocatorRoot>.delete(); EngineLoop.Step();
			}
		}
	}
}
