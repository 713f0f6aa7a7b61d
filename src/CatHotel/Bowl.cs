/*
 * Drives a bowl world object inside a cat box. Its fill level moves a filling object between a low
 * height and rest, and it plays pooled particle and audio effects for filling and use. Setting
 * State maps Filled, WasFilled and Empty to fill amounts 1, 0.5 and 0, which pass through the
 * clamped FillAmount setter into UpdateFillAmount. FillBowl fills only when the parent CatBox
 * accepts the fill. The use effect and audio are kept as instances so they can be stopped when a
 * level starts loading, when the day ends, or when a caller passes false.
 */
using UnityEngine;

namespace CatHotel
{
	[AddComponentMenu("")]
	public class Bowl : InteractibleWorldObject
	{
		[Header("Effects")]
		[SerializeField] GameObject fillEffect;
		[SerializeField] private GameObject useEffect;
		[SerializeField] private GameObject filling;
		/// <summary>
		/// Local Y of the filling at fill 0; at fill 1 it sits at 0.
		/// </summary>
		[SerializeField] private float minFillingHeight = -.1f;
		[SerializeField] AudioObject useAudio;
		[SerializeField] AudioObject fillAudio;

		protected float fillAmount;
		GameObject useEffectInstance;
		private AudioObjectComponent useAudioInstance;

		public override bool IsDynamic => false;

		private BowlState state;

		private float FillAmount
		{
			get { return fillAmount; }
			// The value is clamped into 0..1, so 1.5 becomes 1 and -0.2 becomes 0, and the filling
			// is repositioned at once.
			set { fillAmount = Mathf.Clamp01(value); UpdateFillAmount(); }
		}

		/// <summary>
		/// WasFilled counts as empty just like Empty; only Filled is not empty.
		/// </summary>
		public bool IsEmpty => !( state == BowlState.Filled );

		public BowlState State
		{
			get { return state; }
			set
			{
				state = value;
				// A state not listed here leaves the fill amount as it was.
				switch ( state )
				{
					case BowlState.Filled:
						FillAmount = 1f;
						break;
					case BowlState.WasFilled:
						FillAmount = 0.5f;
						break;
					case BowlState.Empty:
						FillAmount = 0f;
						break;
				}
			}
		}

		protected override void Awake()
		{
			base.Awake();

			// Stays hidden until UpdateFillAmount sees a fill amount above zero.
			if (filling)
				filling.SetActive(false);
		}

		protected override void OnDisable()
		{
			// Unsubscribing here matches the subscription in OnEnable, so a disabled bowl gets no
			// scene load events.
			SceneManager.OnStartLoadLevel -= HandlePreSceneLoadEvent;
			base.OnDisable();
		}

		protected override void OnEnable()
		{
			if (MonoBehaviourSingleton<World>.Instance)
			{
				MonoBehaviourSingleton<World>.Instance.RegisterWorldObject(this);
			}

			SceneManager.OnStartLoadLevel += HandlePreSceneLoadEvent;

			base.OnEnable();
		}
		
		private void HandlePreSceneLoadEvent(string sceneName)
		{
			PlayUseEffect(false);
		}
		
		public void FillBowl()
		{
			var catBox = cachedGameObject.GetComponentInParent<CatBox>();

			// Fill amount and effects change only when the CatBox's FillBowl returns true; with no
			// CatBox among the parents, nothing happens.
			if (catBox && catBox.FillBowl( this ))
			{
				FillAmount = 1f;
				PlayFillEffect();

				catBox.OnFilledBowl(this);
			}
		}

		private void UpdateFillAmount()
		{
			if (filling)
			{
				// Example: with minFillingHeight -0.1 and fillAmount 0.5, the local height is
				// -0.05.
				var localHeight = Mathf.Lerp( minFillingHeight, 0f, fillAmount );
				filling.transform.localPosition = new Vector3( filling.transform.localPosition.x, localHeight, filling.transform.localPosition.z );
				filling.SetActive( fillAmount > 0f );
			}
		}

		public virtual void PlayFillEffect()
		{
			if (fillEffect)
			{
				// Fill audio plays only when a fill effect is assigned, because it sits inside
				// that check.
				if (fillAudio)
				{
					AudioManager.Play(fillAudio, cachedTransform);
				}

				var effect = GameObjectPool.Instantiate(fillEffect, cachedTransform, cachedTransform.position);
				effect.GetComponentInChildren<ParticleSystem>().Play(true);
			}
		}

		public virtual void PlayUseEffect(bool enabled)
		{
			if (enabled)
			{
				// The instance fields prevent stacking: repeated calls with true keep at most one
				// effect and one audio instance. The effect is parented to the bowl's parent.
				if (useEffect && !useEffectInstance)
				{
					useEffectInstance = GameObjectPool.Instantiate(useEffect, cachedTransform.parent, cachedTransform.position); 
					useEffectInstance.GetComponentInChildren<ParticleSystem>().Play(true);
				}

				if (!useAudioInstance && useAudio)
				{
					useAudioInstance = AudioManager.Play(useAudio, cachedTransform);
				}
			}
			else if (!enabled)
			{
				if (useEffectInstance)
				{
					// Returned to the pool and the field cleared, so the next enable spawns a
					// fresh instance.
					GameObjectPool.ReturnToPool( useEffectInstance );
					useEffectInstance = null;
				}

				if (useAudioInstance) {
					useAudioInstance.Stop();
					useAudioInstance = null;
				}
			}
		}

		public override void OnDayEnded()
		{
			PlayUseEffect(false);
		}
	}
}
