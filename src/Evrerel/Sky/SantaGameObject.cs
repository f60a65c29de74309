/*
 * Drives the Santa model in the scene from the Santa sky object. Awake starts loading the prefab;
 * LoadingComplete finds the model renderer and two particle systems and records the base emission
 * rate. UpdateSanta does nothing until the sky object exists and loading is ready. After that it
 * copies position, rotation and scale, and pushes colours only when they change. It also starts
 * the boost and sound when Santa becomes selected, and scales particle emission with the boost.
 */
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky
{
    public class SantaGameObject : MonoBehaviour 
    {
        private void Awake() 
        {
            name = "Santa";

            // The callback is assigned before loading starts, so it is in place when loading
            // completes.
            prefabLoader.LoadingComplete = LoadingComplete;
            prefabLoader.LoadResources();
          
            audioSource = GetComponent<AudioSource>();
        }

        void Update() 
        {
            UpdateSanta();
        }

        void UpdateSanta() 
        {
            var santa = Objects.Instance.santa;

            if (santa == null || !prefabLoader.IsReady)
                return;

            //координаты, поворот
            transform.localPosition = santa.position;
            transform.localRotation = santa.rotation;
            transform.localScale = santa.scale;

            //цвет
            var selectedObject = SkyCoreBase.SelectedObject;

            float infoFade = InfoState.infoFade;
          
            var color = VisualState.GetColorByKey("FilterColor");
            // A selected Santa stays opaque; otherwise its alpha follows infoFade.
            color.a = selectedObject != santa ? infoFade : 1f;

            if (lastColor != color)
            {
                lastColor = color;
                santaModelRenderer.sharedMaterial.SetColor("_Color", color);
            }

            //цвет партиклов
            color *= infoFade;

            // Particles use the model colour scaled by infoFade in every channel, so at infoFade
            // 0.5 both brightness and alpha are halved.
            if (lastParticleColor != color)
            {
                lastParticleColor = color;
                leftParticleSystem.startColor = color;
                rightParticleSystem.startColor = color;
            }

            //для фейда звука
            if (fade.Processing)
                Audio.Volume = fade.Update(Time.deltaTime);

            //ускорение
            if (selectedObject == santa && lastSelectedObject != santa)
            {
                // This fires only on the frame when selection switches to Santa, because
                // lastSelectedObject is updated below.
                santa.Accelerate();

                if (Audio.IsSoundsOn())
                {                   
                    //пытаемся проиграть звук
                    audioSource.Play();
                    audioSource.volume = 0.3f;
                    
                    //делаем фейд к 0 от текущей громкости
                    lastVolume = Audio.Volume;
                    // The global volume is saved so it can be restored later, and the fade
                    // animation is then applied to Audio.Volume each frame, in the step above,
                    // while it runs.
                    fade.StartAnimation(0, lastVolume, Curve.NonLinear, 0.5f);
                }
            }

            //чтобы не было наложений
            if (selectedObject != santa && audioSource.isPlaying)
            {
                // While another object is selected and the clip is still playing, the clip is
                // muted and the saved global volume is put back, on every such frame.
                audioSource.volume = 0f;
                Audio.Volume = lastVolume;
            }

            lastSelectedObject = selectedObject;

            //настраиваем партиклы
            float fBoost = santa.boost;

            if (fBoost > 0)
            {
                // At boost 10 the rate is six times the base; as the boost falls toward 0, the
                // rate returns close to the base value.
                float rate = baseEmissionRate * (1 + fBoost * 0.5f);

                leftParticleSystem.maxParticles = (int)rate;
                leftParticleSystem.emissionRate = rate;    
                 
                rightParticleSystem.maxParticles = (int)rate;
                rightParticleSystem.emissionRate = rate;
            }
        }

        void LoadingComplete(int lod)
        {
            //устанавливаем лэйер
            prefabLoader.lodGameObject.SetLayerRecursively(this.gameObject.layer);

            //находим все объекты
            santaModelGameObject = prefabLoader.lodGameObject.transform.FindChild("tw_santa_mid").gameObject;


            leftParticleSystem = santaModelGameObject.transform.FindChild("Particle System Left").GetComponent<ParticleSystem>();
            rightParticleSystem = santaModelGameObject.transform.FindChild("Particle System Right").GetComponent<ParticleSystem>();

            santaModelRenderer = santaModelGameObject.GetComponent<Renderer>();

            santaModelRenderer.sharedMaterial.SetVector("_LightDir", new Vector4(0, 0, 1, 0));

            // The left system's rate serves as the base for both systems.
            baseEmissionRate = leftParticleSystem.emissionRate;

            // Applies the current state at once, so the fresh model does not wait for the next
            // Update.
            UpdateSanta();
        }

        private GameObject santaModelGameObject;
        private Renderer santaModelRenderer;
        private ParticleSystem leftParticleSystem;
        private ParticleSystem rightParticleSystem;

        [SerializeField]
        private PrefabResourceLoaderObject prefabLoader;

        private Color lastColor = new Color(0, 0, 0, 0);
        private Color lastParticleColor = new Color(0, 0, 0, 0);

        private SkyObject lastSelectedObject;

        private AudioSource audioSource;
        private float lastVolume;

        private float baseEmissionRate;

        private AnimatedFloat fade = new AnimatedFloat();
    }
}
