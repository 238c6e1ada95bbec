/*
 * Reads the app version and product name from Unity's Application, and creates one shared
 * AppConfig, AppData, UserData and UserSettings, each on first access. Every later read of a
 * property returns that same instance.
 */
using UnityEngine;

public static class Common {
  
  public static string appVersion
  {
    get { return Application.version; }
  }
  
  public static string appName
  {
    get { return Application.productName; }
  }

  static AppConfig _appConfig = null;
  public static AppConfig appConfig
  {
    // The first read creates the instance and stores it in the backing field. Later reads return
    // the stored object, so every caller shares the same state. The other three properties below
    // work the same way.
    get { return _appConfig == null ? (_appConfig = new AppConfig()) : _appConfig; }
  }
  
  static AppData _appData = null;
  public static AppData appData
  {
    get { return _appData == null ? (_appData = new AppData()) : _appData; }
  }

  static UserData _userData = null;
  public static UserData userData //shortcut alias
  {
    get { return _userData == null ? (_userData = new UserData()) : _userData; }
  }
  
  static UserSettings _userSettings = null;
  public static UserSettings userSettings //shortcut alias
  {
    get { return _userSettings == null ? (_userSettings = new UserSettings()) : _userSettings; }
  }
}
