/*
 * Collects unrelated static helpers: email masking, shuffled index lists, platform and build
 * checks, Proton detection, exit handling, unique ids, line counting, clipboard copy, mailto
 * links, a probability roll and a tag-nesting check. The platform checks compose each other, so
 * IsStandalone and IsMobilePlateform inherit the per-OS checks and their runtime flag. Build
 * checks return constants, and IsProd follows IsBeta. No state is shared between calls;
 * GenerateShuffledNumberList and GenerateRandomAlphanumeric each create their own System.Random.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using UnityEngine;

namespace Tools
{
    public static class Utils
    {
        /// <summary>
        /// Keeps the first three and the last characters of the local part around three fixed
        /// asterisks: "abcdefg@host" becomes "abc***g@host". Null, empty, anything without exactly
        /// one '@', or a local part of four characters or fewer comes back unchanged.
        /// </summary>
        public static string PartiallyHideEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
                return email;

            string[] parts = email.Split('@');
            if (parts.Length != 2)
                return email;

            string localPart = parts[0];
            string domainPart = parts[1];

            if (localPart.Length <= 4)
                return email;

            string visiblePart = localPart[.. 3];
            char lastChar = localPart[^1];

            string asteriskSequence = "***";
            string result = $"{visiblePart}{asteriskSequence}{lastChar}@{domainPart}";

            return result;
        }

        /// <summary>
        /// Returns 0..n-1 in random order via Fisher-Yates; n of zero or less throws
        /// ArgumentException, while GenerateListOfRandomIndex returns an empty list instead.
        /// </summary>
        public static List<int> GenerateShuffledNumberList(int n)
        {
            if (n <= 0)
            {
                throw new ArgumentException("n must be greater than 0", nameof(n));
            }

            List<int> numbers = new List<int>();

            // Generate the list of numbers from 0 to n-1
            for (int i = 0; i < n; i++)
            {
                numbers.Add(i);
            }

            // Shuffle the list using the Fisher-Yates algorithm
            System.Random random = new System.Random();
            for (int i = numbers.Count - 1; i > 0; i--)
            {
                // j ranges over 0..i inclusive, so an element may stay put, which keeps every
                // ordering equally likely.
                int j = random.Next(i + 1);
                (numbers[i], numbers[j]) = (numbers[j], numbers[i]);
            }

            return numbers;
        }

        public static bool IsCloudSaveImplemented() => true;

        public static bool IsWebGL(bool runtime = true)
            => runtime && Application.platform == RuntimePlatform.WebGLPlayer;

        /// <summary>
        /// With runtime false this returns true outright; otherwise it holds on Windows, macOS or
        /// Linux, including their editor platforms, so it is also true in the editor.
        /// </summary>
        public static bool IsStandalone(bool runtime = true)
            => !runtime || IsWindows(runtime) || IsMac(runtime) || IsLinux(runtime);
        
        public static bool IsMobilePlateform(bool runtime = true)
			=> IsAndroid(runtime) || IsIOS(runtime);

        [Obsolete] public static bool IsSteamDeck() => false;

        /// <summary>
        /// A build flag like the others: this build does not use the platform toolkit (it is the Steam build).
        /// </summary>
        public static bool IsUsingPlatformToolkit() => false;

        public static bool IsSwitch(bool runtime = true)
            => runtime && Application.platform is RuntimePlatform.Switch;

        /// <summary>
        /// Switch, PlayStation or Xbox; when runtime is false, this check always returns false.
        /// </summary>
        public static bool IsConsole(bool runtime = true)
            => IsSwitch(runtime) || (runtime && Application.platform is RuntimePlatform.PS4 or RuntimePlatform.PS5
                or RuntimePlatform.XboxOne or RuntimePlatform.GameCoreXboxOne or RuntimePlatform.GameCoreXboxSeries);
        
        public static bool IsMac(bool runtime = true)
            => runtime && (Application.platform is RuntimePlatform.OSXPlayer or RuntimePlatform.OSXEditor or RuntimePlatform.OSXServer);
        
        /// <summary>
        /// Looks only at the environment: either variable being non-empty counts, with no check of
        /// the running platform.
        /// </summary>
        public static bool IsLinuxProton()
        {
            return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROTON_VERSION")) ||
                   !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STEAM_COMPAT_DATA_PATH"));
        }
        
        /// <summary>
        /// Null when no Proton variable is set, the trimmed PROTON_VERSION when present, else a
        /// version parsed from /proc/version, and "unknown" when neither gives one, including when
        /// the file cannot be read.
        /// </summary>
        [CanBeNull]
        public static string GetProtonVersion()
        {
            if (!IsLinuxProton())
                return null;

            // 1️⃣ Environment variable
            string env = Environment.GetEnvironmentVariable("PROTON_VERSION");
            if (!string.IsNullOrEmpty(env))
                return env.Trim();

            // 2️⃣ /proc/version
            try
            {
                string version = File.ReadAllText("/proc/version");
                // Case-insensitive: a line containing "Proton-8.0-5" yields "8.0-5"; the group
                // needs at least two dot-separated numbers.
                Match match = Regex.Match(version, @"proton[- ]([\d]+\.[\d]+(?:[.\-][\w]+)*)", RegexOptions.IgnoreCase);
                if (match.Success) return match.Groups[1].Value;
            }
            catch
            {
                /* ignored */
            }

            return "unknown"; // fallback
        }
        
        public static bool IsLinux(bool runtime = true)
            => runtime && (Application.platform is RuntimePlatform.LinuxPlayer or RuntimePlatform.LinuxServer or RuntimePlatform.LinuxEditor);
        
        /// <summary>
        /// Unlike IsMac and IsLinux, runtime false makes this return true without checking the
        /// platform.
        /// </summary>
        public static bool IsWindows(bool runtime = true)
            => !runtime || (Application.platform is RuntimePlatform.WindowsPlayer or RuntimePlatform.WindowsEditor or RuntimePlatform.WindowsServer);
        
        public static bool IsAndroid(bool runtime = true)
            => runtime && Application.platform is RuntimePlatform.Android;
        
        public static bool IsIOS(bool runtime = true)
            => runtime && Application.platform is RuntimePlatform.IPhonePlayer;
        
		public static bool IsUnityEditor(bool runtime = true)
			=> runtime && (Application.platform is RuntimePlatform.OSXEditor or RuntimePlatform.WindowsEditor or RuntimePlatform.LinuxEditor);

        /// <summary>
        /// With onlyNotify the game keeps running and only NotifyExitGame is called; otherwise
        /// Application.Quit runs, which Unity ignores in the editor.
        /// </summary>
        public static void ExitGame(bool onlyNotify = false)
		{
			if (onlyNotify)
				NotifyExitGame();
			else
				Application.Quit();
		}

		public static void NotifyExitGame()
			=> MainEvents.Instance.NotifyExitGame();

        public static bool IsDev() => false;

        public static bool IsProd() => !IsBeta();

        public static bool IsBeta() => false;

        public static bool IsDemo() => false;
        
        public static bool IsItchioBuild() => false;
        
        public static bool IsSteamBuild() => true;

        /// <summary>
        /// Joins a GUID string and a 17-digit UTC timestamp to the millisecond, then passes the
        /// result through the Shuffle extension.
        /// </summary>
        public static string GenerateUniqueId()
        {
            Guid guid = Guid.NewGuid();
            string timestamp = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
            return $"{guid}{timestamp}".Shuffle();
        }

        /// <summary>
        /// Random characters fill whatever n leaves after the 17-character timestamp: n = 24 gives
        /// 7 random characters then the timestamp. With n = 10 the random part is empty and the id
        /// is the timestamp cut to yyyyMMddHH, changing only once per hour. A negative n makes the
        /// final slice throw.
        /// </summary>
        public static string GenerateUniqueId(int n)
        {
            // Get current time with milliseconds
            string timestamp = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");

            // Calculate the remaining length for alphanumeric characters
            int remainingLength = n - timestamp.Length;
            remainingLength = Math.Max(0, remainingLength);

            // Generate random alphanumeric string
            string alphanumericPart = GenerateRandomAlphanumeric(remainingLength);

            // Combine timestamp and alphanumeric string
            string uniqueId = alphanumericPart + timestamp;

            // Ensure the final length is exactly n
            if (uniqueId.Length > n)
            {
                uniqueId = uniqueId[..n];
            }

            return uniqueId;
        }

        private static string GenerateRandomAlphanumeric(int length)
        {
            // 67 characters: both letter cases, digits and five symbols; a length of zero gives an
            // empty string.
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_.@=";
            var random = new System.Random();
            var stringBuilder = new StringBuilder(length);

            for (int i = 0; i < length; i++)
            {
                stringBuilder.Append(chars[random.Next(chars.Length)]);
            }

            return stringBuilder.ToString();
        }
        
        /// <summary>
        /// The extension is given without its dot, so "cs" searches "*.cs"; subfolders are included
        /// and each file's count is summed.
        /// </summary>
        public static int CountLinesOfCodeInFolder(string folderPath, string extension)
        {
            int totalLines = 0;

            // Loop through all files with the specified extension in the folder and its subdirectories
            string[] files = Directory.GetFiles(folderPath, $"*.{extension}", SearchOption.AllDirectories);
            foreach (string file in files)
            {
                int linesInFile = CountLinesOfCode(file);
                totalLines += linesInFile;
            }

            return totalLines;
        }

        public static int CountLinesOfCode(string filePath)
        {
            int lines = 0;

            using (StreamReader reader = new StreamReader(filePath))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (!string.IsNullOrEmpty(line) && !line.StartsWith("//") && !line.StartsWith("/*"))
                    {
                        lines++;
                    }
                }
            }

            return lines;
        }

        /// <summary>
        /// For n of zero or less the loop adds nothing and an empty list is returned.
        /// </summary>
        public static List<int> GenerateListOfRandomIndex(int n)
        {
            var choices = new List<int>();
            for (int i = 0; i < n; i++)
            {
                choices.Add(i);
            }

            choices.Shuffle();

            return choices;
        }

        public static void CopyText(string text)
        {
            // Goes through an IMGUI TextEditor: selecting all of its text and then calling Copy
            // places it on the system clipboard.
            var te = new TextEditor();
            te.text = text;
            te.SelectAll();
            te.Copy();
        }

        public static void SendEmail(string destination = "", string subject = "", string body = "")
        {
            subject = subject.ToEscapeURL();
            body = body.ToEscapeURL();
            Application.OpenURL("mailto:" + destination + "?subject=" + subject + "&body=" + body);
        }

        public static bool RandomTirage(float probability)
        {
            // Float Range(0f, 1f) includes both ends, so probability 1 always passes and
            // probability 0 passes only on an exact 0 draw.
            float randomValue = UnityEngine.Random.Range(0f, 1f);
            return randomValue <= probability;
        }

        /// <summary>
        /// Checks that tags nest and close in order using a stack of open names; names in
        /// selfClosingTags are skipped whether opening or closing. Matching is case-sensitive, and
        /// "&lt;br/&gt;" counts as an opening tag unless listed.
        /// </summary>
        public static bool IsBaliseOk(string text, out Stack<string> notClosedBalises, HashSet<string> selfClosingTags = null)
        {
            var stack = new Stack<string>();
            // The out stack is the working stack itself, so after false it shows the state at
            // failure: for "<b><i>x</b>" the closing b pops i, the names differ, and b is left.
            notClosedBalises = stack;

            // Group 1 is "/" for a closing tag and group 2 the alphanumeric name; in "<color=red>"
            // the "=red" falls into the rest, so the name is "color".
            var tagRegex = new Regex(@"<\s*(/?)\s*([a-zA-Z0-9]+)[^>]*>");
            MatchCollection matches = tagRegex.Matches(text);

            foreach (Match match in matches)
            {
                bool isClosingTag = match.Groups[1].Value == "/";
                string tagName = match.Groups[2].Value;

                if (selfClosingTags != null && selfClosingTags.Contains(tagName))
                    continue;

                if (!isClosingTag)
                {
                    stack.Push(tagName);
                    continue;
                }

                if (stack.Count == 0)
                    return false;

                string openingTag = stack.Pop();

                if (openingTag != tagName)
                    return false;
            }

            return stack.Count == 0;
        }
    }
}
