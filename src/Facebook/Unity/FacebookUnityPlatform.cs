namespace Facebook.Unity {
  using UnityEngine;

  // Describes which Facebook platform is currently in place.
  internal enum FacebookUnityPlatform {
    /// <summary>
    /// Unknown is 0, so an unset value of this enum reads as Unknown.
    /// </summary>
    Unknown = 0,
    Android = 1,
    IOS = 2,
    WebGL = 3,
    WebPlayer = 4,
  }
}
