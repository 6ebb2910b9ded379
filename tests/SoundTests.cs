using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    // BGM fades in to the set volume, MuteBGM ducks it for a while, StopBGM fades it out.
    [Fact]
    public void BgmFadesDucksAndStopsOnFrames()
    {
        AudioSource bgm = Inspector.Get<AudioSource>(gc.soundManager, "bgmSource");
        gc.soundManager.SetBGMVolume(0.8f);
        gc.soundManager.PlayBGM(SoundManager.BGM_TYPE.LOUNGE2, 1f);
        Run("wait 0.5");
        Assert.True(bgm.isPlaying);
        Assert.InRange(bgm.volume, 0.3f, 0.5f);
        Run("wait 0.6");
        Assert.Equal(0.8f, bgm.volume, 3);

        gc.soundManager.MuteBGM(2f);
        Run("wait 1");
        Assert.Equal(0f, bgm.volume);
        Run("wait 1.6");
        Assert.Equal(0.8f, bgm.volume, 3);

        gc.soundManager.StopBGM(0.5f);
        Run("wait 0.6");
        Assert.False(bgm.isPlaying);
    }
}
