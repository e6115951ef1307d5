// Stand-in for UnityEngine's input and device types (Input, KeyCode, Touch, TouchPhase, SystemInfo, RuntimePlatform): no keyboard, mouse or touch screen here.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly Touch[] noTouches = new Touch[0];

        public static Vector3 mousePosition
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Touch[] touches
        {
            get { return noTouches; }
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class SystemInfo
    {
        private static string deviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                    deviceId = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return deviceId;
            }
        }
    }
}
