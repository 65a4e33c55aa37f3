/*
 * Stores per-user login options and tokens as indented JSON in settings.json under a per-user
 * local data folder, and reads program options once from ipbox.json next to the executable. Load
 * and Update share one lock. Update reloads the file, applies the caller's change and rewrites the
 * whole file inside that lock, so two concurrent updates don't drop each other's changes. A
 * missing file, or one holding JSON null, gives a new object with its default values.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace Telsavex.Core.Security
{
    /// <summary>
    /// 사용자별 저장 정보 (로그인 옵션, 토큰)
    /// </summary>
    public class UserSettings
    {
        public string UserId { get; set; } = string.Empty;
        public bool IsRememberId { get; set; }
        public bool IsAutoLogin { get; set; }
        public string AutoLoginId { get; set; } = string.Empty;
        public string AccessToken { get; set; } = string.Empty;
        public string RefreshToken { get; set; } = string.Empty;
        public string MemberType { get; set; } = string.Empty;
    }

    /// <summary>
    /// 프로그램 설정 (실행 파일 옆의 ipbox.json)
    /// </summary>
    public class AppOptions
    {
        public string HomeURL { get; set; } = "https://homepage.example";
        public string ApiUrl { get; set; } = "http://127.0.0.1:5080";
        public string Rasdial { get; set; } = "rasdial";
    }

    public static class SecureSettings
    {
        // 사용자 로컬 앱 데이터 폴더 (설정, 로그, 전화번호부)
        internal static readonly string Folder = Directory.CreateDirectory(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IPBOX")).FullName;

        private static readonly string SettingsFile = Path.Combine(Folder, "settings.json");
        private static readonly object Sync = new object();

        /// <summary>
        /// Read once, when the class is first used; later assignments to these properties, such as
        /// the tests make, stay in memory and are not written back.
        /// </summary>
        public static AppOptions Options { get; } = Read<AppOptions>(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ipbox.json"));

        public static UserSettings Load()
        {
            // The lock is re-entrant, so Update can call Load while it already holds the lock.
            lock (Sync)
                return Read<UserSettings>(SettingsFile);
        }

        public static void Update(Action<UserSettings> change)
        {
            lock (Sync)
            {
                // A read-modify-write of the whole object: fields the change doesn't touch keep
                // their saved values.
                var settings = Load();
                change(settings);
                File.WriteAllText(SettingsFile, JsonConvert.SerializeObject(settings, Formatting.Indented));
            }
        }

        private static T Read<T>(string path) where T : new()
        {
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) ?? new T() : new T();
        }
    }
}
