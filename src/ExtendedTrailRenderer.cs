/*
 * Builds a ribbon mesh behind this moving transform from one or more trails, each a list of timed
 * sections sampled from the position. On the chosen update loop, old sections expire, new ones are
 * added to the active trail, and every trail is merged into one mesh written into one of two
 * alternating Mesh objects. A trail deactivated by Reset stays until fewer than two sections
 * remain, so its ribbon fades out while a new trail starts. Width follows the start and end
 * widths, an optional curve and widthScale; color comes from the gradient by section age. Sections
 * and trails come from ObjectPoolManager.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("ELBERO/Effects/ExtendedTrailRenderer")]
public class ExtendedTrailRenderer : CachedMonoBehaviour
{
    private enum UpdateType
    {
        Update,
        FixedUpdate,
        LateUpdate,
    }

	/// <summary>
	/// One sampled point. A width of -1 marks that no width has been stored yet, which keepWidth
	/// relies on. update stays true until the section's direction has been computed once.
	/// </summary>
	public class TrailSection : IPoolObject
	{
		public Vector3 point = Vector3.zero;
		public float time;
		public Vector3 tangent = Vector3.zero;
        public Vector3 direction = Vector3.right;
        public float distance; 
        public float width = -1.0f;
		public bool update = true;

		public TrailSection ()
		{
			update = true;
			tangent = Vector3.zero;
			width = -1.0f;
		}
		
		#region IPoolObject implementation
		
		public void OnReturnedToPool ()
        {
			point = Vector3.zero;
			time = 0.0f;
			tangent = Vector3.zero;
			update = true;
			width = -1.0f;
            distance = 0;
            direction = Vector3.right;
		}
		
		#endregion
	}
	
	/// <summary>
	/// Per-trail buffers start at 32 entries and grow when a trail needs more, but never shrink;
	/// triangles is reallocated on every frame that draws the trail.
	/// </summary>
	public class Trail :IPoolObject
	{
		public List<TrailSection> sections = new List<TrailSection>();
        public Vector3[] vertices = new Vector3[32];
		public int[] triangles;
		public Color[] colors = new Color[32];
        public Vector2[] uv = new Vector2[32];
		public bool active;
		public float startWidth;
		public float endWidth;
		public bool useCurve;
		public AnimationCurve width;
		public int numVertices;
		public int numTriangles;
		public bool keepWidth;
		public float time;
		public float length;
		
		public Trail ()
		{
		}

        /// <summary>
        /// Returns each section to the pool before emptying the list, so pooled sections are not
        /// lost.
        /// </summary>
        public void ClearSections()
        {
            for (int i = 0, n = sections.Count; i < n; ++i)
            {
                ObjectPoolManager.ReturnObject(sections[i]);
            }

            sections.Clear();
        }
		
		#region IPoolObject implementation
		public void OnReturnedToPool()
		{
			ClearSections();
            active = false;
            startWidth = 0;
            endWidth = 0;
            useCurve = false;
            width = null;
            numVertices = 0;
            numTriangles = 0;
            keepWidth = false;
            time = 0;
            length = 0;
        }
		#endregion
	}

	/// <summary>
	/// Multiplies the final half width of every vertex pair; Awake sets it to 1.
	/// </summary>
	public float widthScale { get; set; }
	public bool loop = true;
	public float startWidth = 1.0f;
	public float endWidth = 1.0f;
	public float time = 2.0f;
    public float minVertexDistance = 0.1f;
    public Vector3 faces = Vector3.back;
	public bool alwaysFaces = true;
    public float uvLengthScale = 1.0f;
	public Material material;
	public bool useCurvedWidth;
	public AnimationCurve width;
    public bool castShadows;
    public bool receivesShadows;
    public bool useLightProbes;
    public Transform lightProbeAnchor;
	public bool autoDestruct;
	[HideInInspector]
	public bool paused;
	public bool animatedUVs;
	public bool useTextureSheet;
    public int tileX = 1;
    public int tileY = 1;
    public float fps = 25.0f;
    private Vector2 frameSize = Vector3.one;
    private float invertedFrameRate = 1.0f;
    private float currentTime;
    private int currentFrame;
    private int numTotalFrames;

    private Vector2 frame = Vector3.zero;
    public Camera targetCamera;
	public bool keepWidth;
    public Trail activeTrail { get; private set; }
    public bool emit = true;
    [SerializeField]
    private UpdateType updateType;
    [SerializeField]
    private Gradient gradient;
    /// <summary>
    /// Merged buffers for all trails start at 128 entries and are enlarged to the total vertex
    /// count when needed.
    /// </summary>
    private Vector3[] vertices = new Vector3[128];
    private Color[] vertexColors = new Color[128];
    private Vector2[] uv = new Vector2[128];
    private List<Trail> trails = new List<Trail>();
    /// <summary>
    /// InternalUpdate alternates between these two meshes, one per call.
    /// </summary>
    private Mesh[] bufferedMeshes = new Mesh[2];
    private Mesh bufferedMesh;
    private int currentMeshIndex;
    private MeshFilter currentMeshFilter;

    /// <summary>
    /// Renderer settings are copied once here, so later changes to material or shadow fields do not
    /// reach the renderer. For a texture sheet with tileX 4, tileY 2 and fps 25, this gives 8
    /// frames of size (0.25, 0.5), each lasting 0.04 s.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        widthScale = 1.0f;
        AddTrail();
       
        currentMeshFilter = GetComponent<MeshFilter>();
        if (!currentMeshFilter)
        {
            currentMeshFilter = cachedGameObject.AddComponent<MeshFilter>();
        }

        bufferedMeshes[0] = new Mesh();
        bufferedMeshes[1] = new Mesh();
        MeshRenderer renderer = GetComponent<MeshRenderer>();
        if (!renderer)
        {
            renderer = cachedGameObject.AddComponent<MeshRenderer>();
        }
        renderer.sharedMaterial = material;
        renderer.castShadows = castShadows;
        renderer.receiveShadows = receivesShadows;
        renderer.useLightProbes = useLightProbes;
        renderer.lightProbeAnchor = lightProbeAnchor;

        if (targetCamera == null)
        {
            targetCamera = Camera.main;
        }

        if (useTextureSheet)
        {
            numTotalFrames = tileX * tileY;
            frameSize = new Vector2(1.0f / tileX, 1.0f / tileY);
            invertedFrameRate = 1.0f / fps;
            UpdateFrame();
        }
    }

    protected override void OnEnable ()
    {
        base.OnEnable();

        // Reset marks the trail added in Awake inactive; having no sections, it is pooled on the
        // next update.
        Reset();
    }

    private void OnDestroy()
    {
        Clear();
        
        GameObject.Destroy(bufferedMeshes[0]);
        GameObject.Destroy(bufferedMeshes[1]);
    }

    /// <summary>
    /// Drops all trails and mesh data and turns emission back on; with activeTrail null, the next
    /// Reset does not touch a returned trail.
    /// </summary>
    void OnReturnedToPool()
    {
        activeTrail = null;
        Clear();
        emit = true;
    }

    public void Reset()
    {
        // While paused the active trail is kept, as AddTrail adds no new one.
        if (activeTrail != null && !paused)
        {
            // The previous trail keeps its sections and disappears as they age out.
            activeTrail.active = false;
        }

        AddTrail();
    }

    /// <summary>
    /// Width settings are copied when a trail is created, so changing startWidth, endWidth,
    /// keepWidth or the curve only affects later trails.
    /// </summary>
    private void AddTrail()
    {
        if (paused)
        {
            return;
        }

        Trail trail = ObjectPoolManager.CreateObject<Trail>();
        trail.active = true;
        trail.startWidth = startWidth;
        trail.endWidth = endWidth;
        trail.keepWidth = keepWidth;
        trail.useCurve = useCurvedWidth;
        trail.width = width;

        activeTrail = trail;
        trails.Add(activeTrail);
    }

    /// <summary>
    /// Only the loop chosen by updateType runs InternalUpdate, so it runs once per call of that
    /// loop.
    /// </summary>
    private void Update()
    {
        if (updateType == UpdateType.Update)
        {
            InternalUpdate();
        }
    }

    private void FixedUpdate()
    {
        if (updateType == UpdateType.FixedUpdate)
        {
            InternalUpdate();
        }
    }

    private void LateUpdate()
    {
        if (updateType == UpdateType.LateUpdate)
        {
            InternalUpdate();
        }
    }

    private void InternalUpdate()
    {
        bufferedMesh = currentMeshIndex == 0 ? bufferedMeshes[0] : bufferedMeshes[1];
        currentMeshIndex++;
        currentMeshIndex %= 2;

        if (useTextureSheet)
        {
            // currentTime is reset to 0 instead of reduced by the frame time, so leftover time is
            // dropped. Frames wrap to 0 after the last one.
            currentTime += Time.deltaTime;
            if (currentTime >= invertedFrameRate)
            {
                currentTime = 0;
                currentFrame++;
                if (currentFrame > numTotalFrames - 1)
                {
                    currentFrame = 0;
                }

                UpdateFrame();
            }
        }

        Vector3 pos = cachedTransform.position;
        float now = Time.time;
        // Iterates backwards so RemoveAt(i) does not skip entries. Sections expire from the front
        // once now reaches their time plus this.time, and their distance is taken off the trail
        // length.
        for (var i = trails.Count; --i >= 0; )
		{
			Trail trail = trails[i];
            while (trail.sections.Count > 0 && now >= trail.sections[0].time + this.time)
            {
                trail.length -= trail.sections[0].distance;
                ObjectPoolManager.ReturnObject(trail.sections[0]);
                trail.sections.RemoveAt(0);
            }

            // Only inactive trails are pooled; the active trail stays even when empty.
            if (trail.sections.Count < 2 && !trail.active)
            {
                ObjectPoolManager.ReturnObject(trail);
                trails.RemoveAt(i);
            }
		}
		
		// Vertices are built in world space and turned local for the mesh.
		Matrix4x4 worldToLocalMatrix = cachedTransform.worldToLocalMatrix;
		
		int o = 0;
		int count = trails.Count;
        for (int k = 0; k < count; ++k)
		{
			Trail trail = trails[k];
            // Age of the trail since creation, compared with this.time when loop is off.
            trail.time += Time.deltaTime;
            int n = trail.sections.Count;

            // Only the current active trail grows, and only while emit is on and either loop is
            // set or the trail is no older than this.time.
            if (trail.active && trail == activeTrail)
            {
                if (loop || trail.time <= this.time)
                {
                    if (emit)
                    {
                        float distSq = n > 0 ? (trail.sections[n - 1].point - pos).sqrMagnitude : 0.0f;
                        // Squared distances avoid a square root. With a minVertexDistance of 0.1,
                        // a move of 0.08 adds no section, while a move of 0.12 does. The first
                        // section is always added.
                        if (n == 0 || distSq > minVertexDistance * minVertexDistance)
                        {
                            TrailSection section = ObjectPoolManager.CreateObject<TrailSection>();
                            section.point = pos;
                            section.time = now;

                            if (n >= 1)
                            {
                                float dist = Mathf.Sqrt(distSq);
                                trail.length += dist;
                                section.distance = dist;
                            } 

                            trail.sections.Add(section);
                        }
                    }
                }
            }

            ++o;

			trail.numVertices = 0;
			trail.numTriangles = 0;
			// n is the count taken before this frame's new section, so a trail that has just
			// reached two sections is first drawn on the next frame.
			if (n < 2)
			{
				continue;
			}

			trail.numVertices = trail.sections.Count * 2;
			if (trail.vertices.Length < trail.numVertices)
			{
                trail.vertices = new Vector3[trail.sections.Count * 2];
                trail.colors = new Color[trail.sections.Count * 2];
                trail.uv = new Vector2[trail.sections.Count * 2];
			}
            int trailCount = trail.sections.Count;
            float cumulativeDist = 0;
            // Walks from the newest section to the oldest, so cumulativeDist grows toward the
            // tail. With distances 0, 1, 1 (length 2) and uvLengthScale 1, the newest section gets
            // uvX 0.5 and the two older ones uvX 1.
            for (int j = trailCount; --j >= 0;)
			{
				TrailSection section = trail.sections[j];
				// The direction is set once, the first time the section is drawn, when it is
				// normally the newest; its next neighbour is then itself, so the direction is
				// previous point minus its own point.
				if (section.update)
				{
                    TrailSection previousSection = trail.sections[j == 0 ? j : j - 1];
                    TrailSection nextSection = trail.sections[j == trailCount - 1 ? j : j + 1];
                    section.direction = previousSection.point - nextSection.point;
				}

				// When facing the camera, the tangent is recomputed every frame against the
				// camera's forward axis; otherwise it is computed once against faces.
				if (!alwaysFaces && targetCamera != null)
				{
					section.tangent = Vector3.Cross(section.direction, targetCamera.transform.forward);
					section.tangent.Normalize();
				}
				else if (section.update)
				{
					section.tangent = Vector3.Cross(section.direction, faces);
					section.tangent.Normalize();
				}

				section.update = false;
				// t is the section's age as a fraction of this.time, clamped to 0–1. With time 2,
				// a section 0.5 s old has t 0.25. With startWidth 1 and endWidth 0, its half width
				// is 0.375.
				float t = Mathf.Clamp01((Time.time - section.time) / this.time);
				float halfWidth = Mathf.Lerp(trail.startWidth, trail.endWidth, t) * 0.5f;
				if (trail.useCurve)
				{
					halfWidth *= trail.width.Evaluate(t);
				}
				// With keepWidth, the half width stored the first time is reused, so a section
				// keeps its width from birth; the stored value excludes widthScale.
				if (trail.keepWidth && section.width >= 0.0f)
				{
					halfWidth = section.width;
				}
				else
				{
					section.width = halfWidth;
				}

				// Two vertices per section sit on either side of the point along the tangent, then
				// are turned into local space.
				trail.vertices[j * 2] = worldToLocalMatrix.MultiplyPoint(section.point + section.tangent * halfWidth * widthScale);
                trail.vertices[j * 2 + 1] = worldToLocalMatrix.MultiplyPoint(section.point - section.tangent * halfWidth * widthScale);
                cumulativeDist += section.distance;
                float uvX = 0f;
                if (animatedUVs)
                {
                    uvX = t * uvLengthScale;
                }
                else
                {
                   uvX = trail.length > 0 ? (cumulativeDist / trail.length) * uvLengthScale : 0;
                }
                // With a texture sheet, u is squeezed into the current frame's column. v uses 1 -
                // frame.y, so row 0 is at the top of the texture. Without a sheet, v runs from 0
                // to 1 across the ribbon.
                float u = (useTextureSheet ? frame.x : 0) + ((1.0f - uvX) / (useTextureSheet ? tileX : 1));
                float v = (useTextureSheet ? 1.0f - frame.y : 0);
                float v2 = (useTextureSheet ? 1.0f - (frame.y + frameSize.y) : 1);

                trail.uv[j * 2] = new Vector2(u, v);
                trail.uv[j * 2 + 1] = new Vector2(u, v2);
                Color sectionColor = gradient.Evaluate(t);
				trail.colors[j * 2] = sectionColor;
                trail.colors[j * 2 + 1] = sectionColor;
            }

			// Each segment between sections i and i+1 forms two triangles from vertices 2i to
			// 2i+3. Three sections give 12 indices, and numTriangles becomes Length / 6, the
			// segment count of 2.
			trail.triangles = new int[(trail.sections.Count - 1) * 2 * 3];
			for (int i = trail.numTriangles = trail.triangles.Length / 6; --i >= 0;)
			{
				trail.triangles[i * 6] = i * 2;
				trail.triangles[i * 6 + 1] = i * 2 + 1;
				trail.triangles[i * 6 + 2] = i * 2 + 2;
				trail.triangles[i * 6 + 3] = i * 2 + 2;
				trail.triangles[i * 6 + 4] = i * 2 + 1;
				trail.triangles[i * 6 + 5] = i * 2 + 3;
			}
		}

		int totalVertices = 0;
		int totalIndices = 0;
		int cTrailCount = trails.Count;
		// Shifts each trail's indices by the vertices of the trails before it. The triangles are
		// rebuilt every frame, so the offsets do not accumulate.
		for (int k = 0; k < cTrailCount; ++k)
		{
			Trail trail = trails[k];
			if (trail.numTriangles <= 0)
			{
				continue;
			}
			int cTriCount = trail.triangles.Length;
			for (int i = 0; i < cTriCount; ++i)
			{
				trail.triangles[i] = trail.triangles[i] + totalVertices;
			}

			totalIndices += cTriCount;
			totalVertices += trail.numVertices;
		}

        if (vertices.Length < totalVertices)
        {
            vertices = new Vector3[totalVertices];
            vertexColors = new Color[totalVertices];
            uv = new Vector2[totalVertices];
        }
		int[] indices = new int[totalIndices];
		int indexOffset = 0;
		int vertexOffset = 0;
		for (int k = 0; k < cTrailCount; ++k)
		{
			Trail trail = trails[k];
			if (trail.numTriangles <= 0)
			{
				continue;
			}
			int cIndicesCount = trail.triangles.Length;
			for (int i = 0; i < cIndicesCount; ++i)
			{
				indices[i + indexOffset] = trail.triangles[i];
			}
			indexOffset += cIndicesCount;
			cIndicesCount = trail.numVertices;
			for (int i = 0; i < cIndicesCount; ++i)
			{
				vertices[i + vertexOffset] = trail.vertices[i];
                vertexColors[i + vertexOffset] = trail.colors[i];
                uv[i + vertexOffset] = trail.uv[i];
			}
			vertexOffset += cIndicesCount;
		}

        // Vertices are assigned before triangles because Unity checks triangle indices against the
        // current vertex count.
        bufferedMesh.vertices = vertices;
        bufferedMesh.colors = vertexColors;
        bufferedMesh.uv = uv;
        bufferedMesh.triangles = indices;

        currentMeshFilter.sharedMesh = bufferedMesh;
	}
	
	/// <summary>
	/// Returns every trail to the pool and empties both meshes. No trail is added here, so nothing
	/// is emitted again until Reset adds one.
	/// </summary>
	public void Clear()
	{
		for (int i = trails.Count; --i >= 0; )
		{
			ObjectPoolManager.ReturnObject(trails[i]);
		}

		trails.Clear();
        bufferedMeshes[0].Clear();
        bufferedMeshes[1].Clear();
    }

	/// <summary>
	/// With loop off and time 2, this is true only during the active trail's first 2 seconds.
	/// </summary>
	public bool IsAlive()
	{
		return loop || (activeTrail != null && activeTrail.time <= time);
	}

    /// <summary>
    /// Frame 5 on a 4 × 2 sheet gives column 1 and row 1, so frame becomes (0.25, 0.5).
    /// </summary>
    private void UpdateFrame()
    {
        int index = currentFrame;
        int column = index % tileX;
        int row = (index - column) / tileX;
        frame.x = (float)column / tileX;
        frame.y = (float)row / tileY;
    }
}
