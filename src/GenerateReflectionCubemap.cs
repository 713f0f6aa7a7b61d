using UnityEngine;

public class GenerateReflectionCubemap : CachedMonoBehaviour
{
	[SerializeField] bool useRealtimeReflection;									// Specified only realtime reflection on this material
	[SerializeField] Texture staticCubemap;										// Static cubemap
	[SerializeField] Renderer[] renderers;										// Renderer for cubemap
	[SerializeField] CameraClearFlags clearFlags;
	[SerializeField] Color clearColor;
	[SerializeField] Material skyBox;
	[SerializeField]  bool  runOnlyOnce;
	
	[SerializeField]  Transform target;											// Used to setup centre of cubemap and position of camera
	[SerializeField]  int       textureSize			=   128;                    // Cube map resolution
	[SerializeField]  LayerMask mask = -1;

	[SerializeField]  float         nearClipPlane = 0.1f;                       // Near of camera
	[SerializeField]  float         farClipPlane  = 1000f;                    // Far clip distance of rendering
	[SerializeField] RenderingPath renderingPath;

	
	bool                    useMipmaps     = true;                       // Use mipmaps or not
	Camera                  cubemapCamera;                  // Camera render cubemap
	
	RenderTexture           renderTexture;
	int						currentTextureSize = 0;			// texture size can be different at runtime if use GameQualitySet

	public Camera CubeMapCamera {
		get { return cubemapCamera; }
	}

	// Use this for initialization
	protected void Start() {
		// Renderers show the static cubemap until a realtime render replaces it; Renderer.material
		// gives each renderer its own material instance.
		foreach (var rend in renderers) {
			rend.material.SetTexture("_Cube", staticCubemap);
		}

		// With runOnlyOnce the cubemap is rendered here once and Update never renders again.
		if (runOnlyOnce) {
			UpdateReflection();
		}
	}

	void OnEnable() {
		// Points the renderers back at the realtime texture that OnDisable swapped out.
		if (renderTexture != null) {
			foreach (var rend in renderers) {
				if (rend) {
					rend.material.SetTexture("_Cube", renderTexture);
				}
			}
		}
	}

	void OnDisable() {
		// Puts the static cubemap back so no renderer keeps showing a stale realtime texture.
		foreach (var rend in renderers) {
			if (rend) {
				rend.material.SetTexture("_Cube", staticCubemap);
			}
		}
	}

	void OnDestroy() {
		if (renderTexture != null) {
			GameObject.Destroy(renderTexture);
		}
	}

	// Update is called once per frame
	void Update() {
		// Realtime rendering needs both the global quality flag and this component's flag.
		if (GameQualitySettings.realtimeReflection && useRealtimeReflection && !runOnlyOnce) {
			UpdateReflection();
		}
	}

	public void UpdateReflection() {

		if (!SystemInfo.supportsRenderTextures) {
			return;
		}

		// cubemap resolution can be changed by GameQualitySet
		if (renderTexture != null && textureSize <= 0 && GameQualitySettings.realtimeReflectionQuality != currentTextureSize) {
			GameObject.Destroy(renderTexture);
			renderTexture = null;
		}

		if (renderTexture == null) {
			currentTextureSize = textureSize <= 0 ? GameQualitySettings.realtimeReflectionQuality : textureSize;
			renderTexture = new RenderTexture(currentTextureSize,currentTextureSize, 16);
			renderTexture.isPowerOfTwo = true;
			renderTexture.isCubemap = true;
			renderTexture.useMipMap = useMipmaps;
			renderTexture.filterMode = FilterMode.Trilinear;
			renderTexture.anisoLevel = 9;
			renderTexture.Create();

			// Renderers are pointed at the texture only when it is created or recreated.
			foreach (var render in renderers) {
				render.material.SetTexture("_Cube", renderTexture);
			}
		}

		// Created once and disabled, so it renders only through RenderToCubemap; its position is
		// the cube's centre.
		if (cubemapCamera == null) {
			GameObject cameraObject = new GameObject("CubemapCamera", typeof(Camera));
			cameraObject.transform.parent = (target != null) ? target : transform;
			cameraObject.transform.position = cameraObject.transform.parent.position;
			cameraObject.transform.rotation = cameraObject.transform.parent.rotation;
			
			cubemapCamera = cameraObject.GetComponent <Camera>();
			cubemapCamera.nearClipPlane = nearClipPlane;
			cubemapCamera.farClipPlane = farClipPlane;
			cubemapCamera.enabled       = false;
			cubemapCamera.cullingMask	= mask;
			cubemapCamera.clearFlags = clearFlags;
			cubemapCamera.backgroundColor = clearColor;
			cubemapCamera.renderingPath = renderingPath;
			// use standard mobile skybox if need
			if (clearFlags == CameraClearFlags.Skybox) {
				Skybox sky = cameraObject.AddComponent<Skybox>();
				sky.material = skyBox;
			}
		}
		
		// render
		cubemapCamera.RenderToCubemap(renderTexture);
	}
}
