// Stand-in for the Unity scene file of "simulacion" (the 3-D match viewer): its objects, components and field wiring.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The match viewer: Globals (webVisualizer, Datos, VisualizerGUI and its HUD), the 22
		/// players of team0 (local) and team1, the ball and its shadow, both goals, the crowd, the
		/// cameras and the persistent singleton with the loading screen.</summary>
		static void Simulacion()
		{
			GameObject singleton = Add("MyUnitySingleton", null);
			singleton.AddComponent<AudioSource>();
			singleton.AddComponent<MyUnitySingleton>();
			GameObject loading = Add("loadingScreen", singleton.transform);
			loading.AddComponent<GUIText>().text = "Loading...";
			loading.SetActive(false);
			singleton.AddComponent<GlobalReferences>().loadingScreen = loading;

			// The pitch: the ball (its collider under the stadium, not a team), its shadow, the goals
			// and the crowd.
			Transform campo = Add("campo", null).transform;
			GameObject ball = Add("ball", campo);
			ball.tag = "ball";
			ball.AddComponent<SphereCollider>().radius = 6.1f;
			Add("ball", ball.transform).AddComponent<Renderer>();
			GameObject shadow = Add("shadow_ball", campo);
			shadow.AddComponent<Renderer>();
			shadow.AddComponent<ShadowFollow>().ball = ball;
			// Each goal's trigger is where the simulator counts a goal (SceneGame: the ball's centre at
			// x 422..576, under 44, past the line y 0 or MAXY; GameStates: 25 deep), in the viewer's frame
			// (Snapshot: x - 500, z + 7.5, y - 690) and less the ball's radius 6.1, which the ball's
			// collider adds: so a ball touches it when its centre is in the goal, and a shot wide does not.
			for (int i = 0; i < 2; i++)
			{
				GameObject goal = Add(i == 0 ? "porteria_local" : "porteria_visitante", campo);
				goal.transform.position = new Vector3(-1, 0, i == 0 ? -705.55f : 704.55f);
				BoxCollider trigger = goal.AddComponent<BoxCollider>();
				trigger.center = new Vector3(0, 22.7f, 0);
				trigger.size = new Vector3(141.8f, 45.4f, 18.9f);
				trigger.isTrigger = true;
				GameObject net = Add("red", goal.transform);
				net.AddComponent<InteractiveCloth>();
				goal.AddComponent<Porteria>().clothObj = net;
			}
			for (int i = 0; i < 4; i++)
			{
				GameObject grada = Add("grada" + i, campo);
				grada.AddComponent<Animator>();
				grada.AddComponent<jumper>();
			}

			Add("AudioController", null).AddComponent<AudioController>();
			Add("TextureGeneratorPrefab", null).AddComponent<TextureGen>();

			GameObject cam = Add("Main Camera", null);
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			CameraTV tv = cam.AddComponent<CameraTV>();
			tv.ball = ball;
			tv.originalPosition = new Vector3(-1100, 350, 0);
			cam.AddComponent<CameraFollow>().target = ball.transform;
			CameraTop top = cam.AddComponent<CameraTop>();
			top.ball = ball;
			top.originalPosition = new Vector3(0, 700, -700);
			top.default_fov = 25;
			cam.AddComponent<CameraController>();
			GameObject intro = Add("Camera_intro_01", null);
			intro.AddComponent<Camera>();
			intro.AddComponent<Animation>();
			intro.AddComponent<AudioSource>();
			intro.AddComponent<CameraPreview>();

			GameObject[] players = new GameObject[22];
			for (int t = 0; t < 2; t++)
			{
				Transform team = Add("team" + t, null).transform;
				for (int j = 0; j < 11; j++) players[t * 11 + j] = Footballer(j == 0 ? "gk" : "player " + j, team);
			}

			GameObject globals = Add("Globals", null);
			globals.AddComponent<AudioSource>();
			Datos datos = globals.AddComponent<Datos>();
			webVisualizer visualizer = globals.AddComponent<webVisualizer>();
			VisualizerGUI gui = globals.AddComponent<VisualizerGUI>();
			GameObject hud = Add("default", globals.transform);
			hud.AddComponent<DefaultGUI>().layout = "GUIVisualizer";
			hud.AddComponent<MenuController>();
			gui.visualizer = visualizer;
			visualizer.gui = gui;
			visualizer.GameSpeed = 1;
			visualizer.players = players;
			visualizer.ball = ball;
			visualizer.shadowBall = shadow;
			visualizer.audioController = GameObject.Find("AudioController").GetComponent<AudioController>();
			// The goal banner and its particles, shown by showGoalPanel.
			visualizer.goal_plane_object = Add("goal_plane", cam.transform);
			visualizer.goal_plane_object.AddComponent<TextMesh>().text = "GOAL!";
			visualizer.goal_plane_object.SetActive(false);
			GameObject particles = Add("goal_ps", cam.transform);
			visualizer.goal_ps = particles.AddComponent<ParticleSystem>();
			particles.SetActive(false);
			visualizer.linia = Add("linia", campo);
		}

		/// <summary>A footballer: its animator, collider for taps, body, head bone, shadow, tap
		/// particles and the eight hair models with the five hair colours.</summary>
		static GameObject Footballer(string name, Transform team)
		{
			GameObject go = Add(name, team);
			go.tag = "Player";
			go.AddComponent<Animator>();
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(12, 40, 12);
			box.center = new Vector3(0, 20, 0);
			With<SkinnedMeshRenderer>("body", go.transform);
			Transform bone = go.transform;
			foreach (string b in "player_root__CA/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head".Split('/')) bone = Add(b, bone).transform;
			bone.localPosition = new Vector3(0, 36, 0);
			Add("shadow_01", go.transform);
			With<ParticleSystem>("clickParticles", go.transform);
			GameObject[] hair = new GameObject[8];
			for (int i = 0; i < hair.Length; i++)
			{
				hair[i] = Add("hair" + i, bone);
				hair[i].AddComponent<Renderer>();
			}
			go.AddComponent<AnimationController>();
			go.AddComponent<InfoPlayer>();
			personalizer look = go.AddComponent<personalizer>();
			look.hairObjects = hair;
			look.hairMaterials = new Material[5];
			for (int i = 0; i < look.hairMaterials.Length; i++) look.hairMaterials[i] = new Material();
			return go;
		}
	}
}
