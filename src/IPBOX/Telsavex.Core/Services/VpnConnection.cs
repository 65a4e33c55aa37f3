/*
 * Connects and disconnects one VPN entry by running the configured rasdial program, after writing
 * a phonebook file with that entry into the per-user settings folder. Both ConnectAsync and
 * DisconnectAsync go through Rasdial, which awaits the process's exit and counts only exit code 0
 * as success. A dial's process is kept in _dial so that a disconnect can kill it midway.
 * IsConnected changes only through SetConnected, which raises ConnectionChanged only when the
 * state actually flips.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Telsavex.Core.Security;
using Telsavex.Core.Utils;

namespace Telsavex.Core.Services
{
    /// <summary>
    /// Windows 전화 접속(rasdial)으로 VPN을 연결/해제합니다.
    /// </summary>
    public class VpnConnection
    {
        private const string EntryName = "IPBOX";

        public static VpnConnection Instance { get; } = new VpnConnection();

        private readonly string _phoneBook = Path.Combine(SecureSettings.Folder, "ipbox.pbk");
        /// <summary>
        /// Set only while a dial process runs, and cleared once it exits.
        /// </summary>
        private Process? _dial;

        public bool IsConnected { get; private set; }

        // 연결 상태가 바뀔 때 (true = 연결됨)
        public event EventHandler<bool>? ConnectionChanged;

        public async Task<bool> ConnectAsync(string serverAddress, string userName, string password)
        {
            // The phonebook is rewritten on every connect, so the entry always dials the latest
            // server address.
            File.WriteAllText(_phoneBook,
                $"[{EntryName}]\r\nType=2\r\nMEDIA=rastapi\r\nPort=VPN2-0\r\nDevice=WAN Miniport (IKEv2)\r\nDEVICE=vpn\r\nPhoneNumber={serverAddress}\r\n");

            bool isSuccess = await Rasdial($"{EntryName} \"{userName}\" \"{password}\" /PHONEBOOK:\"{_phoneBook}\"", isDial: true);
            SetConnected(isSuccess);
            return isSuccess;
        }

        /// <summary>
        /// 연결을 끊습니다. 진행 중인 연결 시도도 멈춥니다.
        /// </summary>
        public async Task<bool> DisconnectAsync()
        {
            try
            {
                // A killed dial process exits with a nonzero code, so the ConnectAsync still
                // awaiting it returns false.
                _dial?.Kill();
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is Win32Exception)
            {
                // 연결 시도가 이미 끝났거나 끝나는 중
            }

            bool isSuccess = await Rasdial($"{EntryName} /DISCONNECT", isDial: false);
            // A failed hang-up leaves IsConnected as it was.
            if (isSuccess)
                SetConnected(false);
            return isSuccess;
        }

        private async Task<bool> Rasdial(string arguments, bool isDial)
        {
            try
            {
                // Completed from the Exited event, which fires only because EnableRaisingEvents is
                // set; awaiting it avoids blocking the caller on WaitForExit.
                var exited = new TaskCompletionSource<bool>();
                using var process = new Process
                {
                    StartInfo = new ProcessStartInfo(SecureSettings.Options.Rasdial, arguments) { UseShellExecute = false, CreateNoWindow = true },
                    EnableRaisingEvents = true
                };
                process.Exited += (_, _) => exited.TrySetResult(true);
                process.Start();
                if (isDial)
                    _dial = process;

                await exited.Task;
                if (isDial)
                    _dial = null;

                if (process.ExitCode != 0)
                    LogManager.Instance.Log($"rasdial {(isDial ? "dial" : "disconnect")} failed: {process.ExitCode}");
                return process.ExitCode == 0;
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("rasdial error: " + ex.Message);
                return false;
            }
        }

        private void SetConnected(bool isConnected)
        {
            // Repeated results raise no event, so a failed connect while already disconnected
            // notifies nobody.
            if (IsConnected == isConnected)
                return;

            IsConnected = isConnected;
            ConnectionChanged?.Invoke(this, isConnected);
        }
    }
}
