// The maze run's prefabs: a character per CharDef.PrefabKey and a mob per bonus animal (LinkManager's named prefabs,
// by key), the pickup starburst, the smoke and the guide ball.
using UnityEngine;

namespace Player {
	public static partial class Prefabs {
		public static GameObject PickupBurst, Smoke, GuideBall;

		static partial void BuildMaze() {
			// The burst's Starburst draws with the object's own MeshRenderer. DailyChest copies
			// PickupBurst, so Build must run BuildMaze before BuildDaily.
			PickupBurst = Fx<Starburst>("PickupBurst");
			PickupBurst.GetComponent<Starburst>().Rend = PickupBurst.GetComponent<MeshRenderer>();
			Smoke = Fx<Effect>("Smoke");
			foreach (var def in Database.Characters)
				if (def.PrefabKey != "") All.Add(Body(def.PrefabKey, "Character"));
			foreach (var key in new[] { "Android", "Mark2" }) {
				// Finds the body by name. If no character uses that key, Find yields null and the
				// catcher becomes a root object.
				var catcher = B.Go("Catcher", All.Find(x => x.name == key), typeof(SphereCollider), typeof(CoinCatcher));
				catcher.GetComponent<SphereCollider>().With(c => { c.isTrigger = true; c.radius = 2f; });
				// Both catchers are trigger spheres of radius 2; only Mark2's is marked Superior.
				catcher.GetComponent<CoinCatcher>().Superior = key == "Mark2";
			}
			foreach (var animal in new[] { BonusAnimal.Squirrel, BonusAnimal.Rabbit, BonusAnimal.Lizard, BonusAnimal.Mouse, BonusAnimal.Frog, BonusAnimal.Duck }) {
				var mob = Body(animal.ToString(), "Mob");
				// Mobs do not move by physics and only trigger, unlike the character bodies built
				// by the same Body.
				mob.GetComponent<Rigidbody>().isKinematic = true;
				mob.GetComponent<Collider>().isTrigger = true;
				// One Smoke prefab serves as both the spawn effect and the despawn effect.
				mob.AddComponent<MobController>().With(m => { m.AnimalType = animal; m.IsCollectable = true; m.SpawnEffect = m.DespawnEffect = Smoke; });
				All.Add(mob);
			}
			GuideBall = Host.MakeAsset(B.Go("GuideBall", (Transform)null, typeof(NavMeshAgent)));
			// The child "Ball" is the mesh that MagicBall moves as BallBone; the NavMeshAgent sits
			// on the root.
			var bone = B.Go("Ball", GuideBall, typeof(MeshRenderer));
			GuideBall.AddComponent<MagicBall>().With(b => { b.BallBone = bone.transform; b.SmokePrefab = Smoke; });
		}

		static GameObject Fx<T>(string name, float lifetime = 1f) where T : Effect {
			var go = Host.MakeAsset(B.Go(name, (Transform)null, typeof(MeshRenderer)));
			// Lifetime defaults to 1 second; the Sandworm gets 4.
			go.AddComponent<T>().Lifetime = lifetime;
			return go;
		}

		/// <summary>A walking body: animator, rigidbody, capsule and a navigation agent switched off until a forced walk.</summary>
		static GameObject Body(string key, string tag) {
			var go = Host.MakeAsset(B.Go(key, (Transform)null, typeof(Animator), typeof(Rigidbody), typeof(CapsuleCollider), typeof(NavMeshAgent)));
			go.tag = tag;
			// Freezing rotation keeps physics from tipping the body over.
			go.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
			// A 1.5 high capsule centred at 0.75 spans y 0 to 1.5, so the object's origin sits at
			// the feet.
			go.GetComponent<CapsuleCollider>().With(c => { c.radius = 0.3f; c.height = 1.5f; c.center = new Vector3(0, 0.75f, 0); });
			go.GetComponent<NavMeshAgent>().enabled = false;
			// Every body, mobs included, gets the same jump force and GIRL_MAX_SPEED.
			go.AddComponent<Character>().With(c => { c.Anim = go.GetComponent<Animator>(); c.JumpForce = 4f; c.MaxSpeed = Character.GIRL_MAX_SPEED; });
			return go;
		}
	}
}
