// Stand-in for Xamarin.Tesseract, which NuGet does not serve: the image is read by Debian's
// tesseract command (package tesseract-ocr), with the black and white lists passed as its
// variables.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading.Tasks;

namespace Tesseract
{
    public interface ITesseractApi
    {
        bool Initialized { get; }
        string Text { get; }
        Task<bool> Init(string language);
        void SetBlacklist(string blacklist);
        void SetWhitelist(string whitelist);
        Task<bool> SetImage(Stream stream);
        Task<bool> SetImage(byte[] data);
    }

    public class TesseractApi : ITesseractApi
    {
        string language;
        string blacklist;
        string whitelist;

        public bool Initialized { get; private set; }
        public string Text { get; private set; }

        /// <summary>
        /// Init only checks that the tesseract command runs, by asking for its version; the
        /// language data is not looked at until an image is read.
        /// </summary>
        public async Task<bool> Init(string language)
        {
            this.language = language;
            Initialized = await Run(null) != null;
            return Initialized;
        }

        public void SetBlacklist(string blacklist) => this.blacklist = blacklist;

        public void SetWhitelist(string whitelist) => this.whitelist = whitelist;

        public Task<bool> SetImage(byte[] data) => SetImage(new MemoryStream(data));

        public async Task<bool> SetImage(Stream stream)
        {
            var file = Path.Combine(Path.GetTempPath(), "tesseract-" + Guid.NewGuid().ToString("N") + ".img");
            try
            {
                using (var output = File.Create(file))
                    await stream.CopyToAsync(output);
                Text = (await Run(file))?.Trim() ?? string.Empty;
                return Text.Length > 0;
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>Runs tesseract on the image (or only asks its version); null when it fails.</summary>
        async Task<string> Run(string image)
        {
            var arguments = new List<string>();
            if (image == null)
                arguments.Add("--version");
            else
            {
                // Without Init the language falls back to eng, and --psm 7 has tesseract read each
                // image as one line of text, a mode no call here can change.
                arguments.AddRange(new[] { image, "stdout", "-l", language ?? "eng", "--psm", "7" });
                if (!string.IsNullOrEmpty(blacklist))
                    arguments.AddRange(new[] { "-c", "tessedit_char_blacklist=" + blacklist });
                if (!string.IsNullOrEmpty(whitelist))
                    arguments.AddRange(new[] { "-c", "tessedit_char_whitelist=" + whitelist });
            }
            var info = new ProcessStartInfo("tesseract", string.Join(" ", arguments.Select(Quote))) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            try
            {
                using (var process = Process.Start(info))
                {
                    var stderr = process.StandardError.ReadToEndAsync();
                    var text = await process.StandardOutput.ReadToEndAsync();
                    await stderr;
                    process.WaitForExit();
                    return process.ExitCode == 0 ? text : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    
        /// <summary>Quotes one argument so that .NET's argument splitting gives it back unchanged.</summary>
        static string Quote(string argument)
        {
            var quoted = new StringBuilder("\"");
            int slashes = 0;
            foreach (char c in argument)
            {
                if (c == '\\')
                {
                    slashes++;
                    continue;
                }
                quoted.Append('\\', c == '"' ? slashes * 2 + 1 : slashes).Append(c);
                slashes = 0;
            }
            return quoted.Append('\\', slashes * 2).Append('"').ToString();
        }
    }
}
