/*
 * Creates empty textures, materials, audio clips, meshes and components for the scene builders to
 * assemble objects from. Textures, materials and the GUI skin are cached by name, so every request
 * for the same name returns one shared object; clips, meshes and Model's materials are new on each
 * call. Obj creates and parents objects; Model, Box, Anim and Sound add a component to an existing
 * object. Mask turns the layer constants into bit masks.
 */
using UnityEngine;
using System.Collections.Generic;

// Blank placeholders for the game's art and sound, and the small pieces every scene is made of.
public static class Assets
{
	// Layers as the designer named them
	public const int WallLayer = 8, PlayerLayer = 9, MonsterLayer = 10, DoorLayer = 11, GroundLayer = 12, WestWallLayer = 13,
		ChestLayer = 15, DeadMonsterLayer = 16, RoomLayer = 20, InvisibleColliderLayer = 22, MinimapLayer = 24,
		SwitchLayer = 25, AltarLayer = 28, BreakableLayer = 29, FloorBlockLayer = 30;

	/// <summary>
	/// Created on the first read of Skin and reused after that, so every GUI that asks for it
	/// shares one GUISkin.
	/// </summary>
	static GUISkin skin;
	/// <summary>
	/// The first request for a name fixes the texture's size; later requests for that name get the
	/// same texture whatever size they pass.
	/// </summary>
	static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
	static Dictionary<string, Material> materials = new Dictionary<string, Material>();

	public static GUISkin Skin
	{
		get
		{
			if (skin == null)
			{
				skin = new GUISkin();
				skin.name = "DQSkin";
			}
			return skin;
		}
	}

	/// <summary>
	/// Tex("Black Background", 16, 16) creates a 16 by 16 texture, and a later Tex("Black
	/// Background") returns that same 16 by 16 texture rather than a new 64 by 64 one.
	/// </summary>
	public static Texture2D Tex(string name, int width = 64, int height = 64)
	{
		Texture2D texture;
		if (!textures.TryGetValue(name, out texture))
		{
			texture = new Texture2D(width, height);
			texture.name = name;
			textures[name] = texture;
		}
		return texture;
	}

	public static Texture2D[] Texs(params string[] names)
	{
		Texture2D[] array = new Texture2D[names.Length];
		for (int i = 0; i < names.Length; i++) array[i] = Tex(names[i]);
		return array;
	}

	/// <summary>
	/// Cached by name like Tex, whereas Model builds a fresh material on every call.
	/// </summary>
	public static Material Mat(string name)
	{
		Material material;
		if (!materials.TryGetValue(name, out material))
		{
			material = new Material(Shader.Find("Diffuse"));
			material.name = name;
			materials[name] = material;
		}
		return material;
	}

	public static AudioClip Clip(string name, float seconds = 1f)
	{
		// The sample count is seconds times 44100, rounded: 8 seconds gives 352800 samples of one
		// channel, not streamed. Nothing is cached, so each call makes a new clip.
		return AudioClip.Create(name, Mathf.RoundToInt(seconds * 44100), 1, 44100, false);
	}

	/// <summary>
	/// Names are numbered from 1: Clips("Gold", 3) gives "Gold 1", "Gold 2" and "Gold 3".
	/// </summary>
	public static AudioClip[] Clips(string name, int count = 2)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = Clip(name + " " + (i + 1));
		return clips;
	}

	public static int Mask(params int[] layers)
	{
		int mask = 0;
		// Each layer sets one bit: Mask(WallLayer, WestWallLayer) is 256 | 8192 = 8448. No layers
		// give 0, and a repeated layer changes nothing.
		foreach (int layer in layers) mask |= 1 << layer;
		return mask;
	}

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		// Set after parenting, so the position is relative to the parent; without a parent it is a
		// world position.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	// A piece of art: a blank model with a material of its own
	public static Renderer Model(GameObject go, string material)
	{
		Renderer renderer = go.AddComponent<MeshRenderer>();
		renderer.material = new Material(Shader.Find("Diffuse"));
		renderer.material.name = material;
		return renderer;
	}

	public static BoxCollider Box(GameObject go, int layer, Vector3 center, Vector3 size, bool trigger = false)
	{
		// Overwrites the object's layer, so the last Box call on an object decides which layer it
		// is on.
		go.layer = layer;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	// A quad mesh, as the floor and wall models have
	public static Mesh Quad()
	{
		Mesh mesh = new Mesh();
		// The four corners span -0.5 to 0.5 in x and z at y = 0, a unit square lying flat.
		mesh.vertices = new Vector3[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f) };
		mesh.uv = new Vector2[4];
		return mesh;
	}

	public static Animation Anim(GameObject go, params object[] states)
	{
		Animation animation = go.AddComponent<Animation>();
		// States come in triples of name, length and loop flag. A length must be a boxed float
		// (2f, not 2) or the cast throws, and a count that is not a multiple of three runs past
		// the end of the array.
		for (int i = 0; i < states.Length; i += 3)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = (string)states[i];
			clip.length = (float)states[i + 1];
			clip.wrapMode = (bool)states[i + 2] ? WrapMode.Loop : WrapMode.Once;
			animation.AddClip(clip, clip.name);
			// The first triple becomes the default clip.
			if (animation.clip == null) animation.clip = clip;
		}
		return animation;
	}

	public static AudioSource Sound(GameObject go, AudioClip clip = null)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		// Off, so a source stays silent until something plays it.
		source.playOnAwake = false;
		return source;
	}

	public static ParticleEmitter Particles(string name, GameObject parent = null)
	{
		// The particle object's material is named after the object itself.
		GameObject go = Obj(name, parent);
		Model(go, name);
		return go.AddComponent<ParticleEmitter>();
	}
}
