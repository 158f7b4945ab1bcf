// Scene "game", continued: the level's road with its sky for each weather, the race's sounds, and the rain
// and snow effects that GameController instantiates.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using static Kit;

static partial class GameScene
{
    static void Level()
    {
        var go = Obj("Level");
        var level = go.AddComponent<LevelController>();
        level.enabled = false;
        // The level is 1200 long, and the road curve below is read over 0 to 1.
        level.levelLength = 1200;
        // The road runs straight until 0.2, bends up to 2 at the midpoint, and is straight again
        // from 0.8 to the end.
        level.roadCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 0f), new Keyframe(0.5f, 2f), new Keyframe(0.8f, 0f), new Keyframe(1f, 0f));
        // Twenty-one keys at i/20 alternate between 0 and 0.04. For example, key 1 sits at 0.05
        // with 0.04 and key 2 sits at 0.1 with 0, so the curve jitters across its whole span.
        level.shakingCurve = new AnimationCurve(Many(21, i => new Keyframe(i / 20f, i % 2 == 0 ? 0f : 0.04f)));
        var sky = Obj("Sky", go);
        // Builds one entry for each of WeatherType values 0 to 2. Each entry gets a sky object
        // under Sky named after its type and a 64×64 skybox texture. Lights are open only for
        // Night.
        level.weathers = Many(3, i => new WeatherData {
            type = (WeatherType)i, skyLight = Obj(((WeatherType)i).ToString(), sky, false).transform,
            isLightsOpen = (WeatherType)i == WeatherType.Night, skyboxTexture = new Texture2D(64, 64) { name = "sky_" + (WeatherType)i },
        });

        var sound = Obj("SoundController").AddComponent<SoundController>();
        sound.enabled = false;
        // Clip i is named after (AudioType)i, so the array lines up with AudioType when its values
        // run from 0 upward.
        sound.sounds = Many(Enum.GetValues(typeof(AudioType)).Length, i => new AudioClip { name = ((AudioType)i).ToString() });
        // The engine source has no clip. The others loop their named clips.
        sound.carEngine = Source(sound.gameObject, "engine", null);
        sound.wind = Source(sound.gameObject, "wind", "wind");
        sound.nitro = Source(sound.gameObject, "nitro", "nitro");
        sound.music = Source(sound.gameObject, "music", "race_music");

        // Only Rain gets a child particle system for spit. Snow has just the emitter and sound
        // that Weather gives every effect.
        var rain = Weather("Rain").AddComponent<RainController>();
        rain.spitParticleSystem = Obj("spit", rain.gameObject).AddComponent<ParticleSystem>();
        Weather("Snow").AddComponent<SnowController>();
    }

    /// <summary>A looping source on its own child object.</summary>
    static AudioSource Source(GameObject parent, string name, string clip)
    {
        var source = Obj(name, parent).AddComponent<AudioSource>();
        source.loop = true;
        if (clip != null) source.clip = new AudioClip { name = clip };
        return source;
    }

    /// <summary>The prefab Effects/NAME: a particle emitter with its looping sound.</summary>
    static GameObject Weather(string name)
    {
        var go = Engine.NewAsset(name);
        go.AddComponent<ParticleSystem>();
        var source = go.AddComponent<AudioSource>();
        source.loop = true;
        source.clip = new AudioClip { name = name.ToLower() };
        Resources.Register("Effects/" + name, go);
        return go;
    }
}
