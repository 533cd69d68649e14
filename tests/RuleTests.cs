using UnityEngine;
using Xunit;

public class RuleTests : SceneTest
{
    [Fact]
    public void AudioFadeOutStopsAndRestoresVolumeThenFadeInRisesFromAQuarter()
    {
        var host = Make("Host", components: typeof(AudioSource)).AddComponent<Puz_menu_relic>();
        var source = host.GetComponent<AudioSource>();
        source.volume = 0.8f;
        source.Play();
        Engine.Step();
        host.StartCoroutine(AudioFade.FadeOut(source, 1f));
        Engine.Run(0.5f);
        Assert.InRange(source.volume, 0.3f, 0.5f);
        Assert.True(source.isPlaying);
        Engine.Run(0.6f);
        Assert.False(source.isPlaying);
        Assert.Equal(0.8f, source.volume);

        host.StartCoroutine(AudioFade.FadeIn(source, 2f));
        Assert.InRange(source.volume, 0.25f, 0.26f);
        Assert.True(source.isPlaying);
        Engine.Run(3f);
        Assert.InRange(source.volume, 0.6f, 0.7f);
        Engine.Run(3.1f);
        Assert.Equal(1f, source.volume);
        AssertNoScriptErrors();
    }
}
