/*
 * Declares shared contracts and enumerations with no behavior of their own. An analytics interface
 * takes registration, login, payment, custom-event, ad and user-property data. A tween interface
 * pair lets a driver pause, resume, stop and advance a tween by elapsed time, and its generic form
 * adds typed start and end values, a duration, a scaling function and progress and completion
 * callbacks.
 */
using DigitalRuby.WeatherMaker;
using System;
using UnityEngine;

public interface AnalyticsInterface
{
  void Init();
  void setRegister(string msg);
  void Login(string msg);
  void Pay(MARPayParams mARPayParams);
  void setCustom(string eventId, string eventData);
  void TrackAdEvent(GarlaDex.AdParams adParams);
  void setUserProperty(string user);
}

public enum Direction
{
  Horizontal,
  Vertical,
  Bothway,
  None,
}

internal enum EClientGameState
{
  k_EClientGameActive,
  k_EClientGameWinner,
  k_EClientGameLoser,
}

public enum FlipMode
{
  RightToLeft,
  LeftToRight,
}

public enum PlayerType
{
  npc,
  player,
  /// <summary>
  /// This alias shares the underlying value 0 with npc, so the two names compare equal and convert
  /// to the same integer.
  /// </summary>
  ordinaryNPC = npc,
}

public enum TalkingDataGender
{
  UNKNOWN,
  MALE,
  FEMALE,
}

public enum TalkingDataProfileType
{
  ANONYMOUS,
  REGISTERED,
  SINA_WEIBO,
  QQ,
  QQ_WEIBO,
  ND91,
  WEIXIN,
  /// <summary>
  /// Numbering jumps from 6 (WEIXIN) to 11, so values 7 to 10 have no name and TYPE2 through TYPE10
  /// run from 12 to 20.
  /// </summary>
  TYPE1 = 11,
  TYPE2,
  TYPE3,
  TYPE4,
  TYPE5,
  TYPE6,
  TYPE7,
  TYPE8,
  TYPE9,
  TYPE10,
}

public enum bodys
{
  head,
  left_hand_00,
  right_hand_00,
  left_leg_00,
  right_leg_00,
}

namespace DigitalRuby.WeatherMaker
{
  public enum CameraMode
  {
    Auto,
    Perspective,
    OrthographicXY,
    OrthographicXZ,
  }
}

namespace DigitalRuby.WeatherMaker
{
  public interface ITween
  {
    object Key { get; }

    TweenState State { get; }

    void Pause();

    void Resume();

    void Stop(TweenStopBehavior stopBehavior);

    bool Update(float elapsedTime);
  }
  /// <summary>
  /// The struct constraint limits typed tweens to value types, so CurrentValue can never be null.
  /// </summary>
  public interface ITween<T> : ITween where T:struct
  {
    T CurrentValue { get; }

    float CurrentProgress { get; }

    void Start(T start, T end, float duration, Func<float, float> scaleFunc, Action<ITween<T>> progress, Action<ITween<T>> completion);
  }
}

namespace DigitalRuby.WeatherMaker
{
  public enum LightningBoltQualitySetting
  {
    UseScript,
    LimitToQualitySetting,
  }
}

namespace DigitalRuby.WeatherMaker
{
  public enum TweenState
  {
    Running,
    Paused,
    Stopped,
  }
}

namespace DigitalRuby.WeatherMaker
{
  public enum TweenStopBehavior
  {
    DoNotModify,
    Complete,
  }
}

namespace DigitalRuby.WeatherMaker
{
  public enum UVMode
  {
    Sphere,
    Panorama,
    PanoramaMirrorDown,
    Dome,
    DomeMirrorDown,
    DomeDouble,
    FishEyeMirrored,
    FishEye360,
  }
}
