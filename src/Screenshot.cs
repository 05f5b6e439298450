using System.IO;
using UnityEngine;

/// <summary>
/// Renders a camera to PNG files beside the saves folder and turns recorded frames into an MP4 with
/// ffmpeg.
/// </summary>
public static class Screenshot {
    private static readonly string FolderPath = $@"{System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)}\.fragmentsofcrux\";
    private static readonly string ScreenshotPath = $@"{FolderPath}screenshots\";
    private static readonly string FramePath = $@"{FolderPath}frames\";
    /// <summary>
    /// Numbers video frames in capture order; back to 0 once a video is made.
    /// </summary>
    private static int _frame;

    /// <summary>
    /// Screenshots are named by date and frame count, so holding the key writes one file per frame;
    /// video frames go to the frames folder as frame000000.png, frame000001.png, ...
    /// </summary>
    public static string TakeScreenshot(Camera camera, bool video, int width, int height) {
        var renderTexture = new RenderTexture(width, height, 24);
        camera.targetTexture = renderTexture;
        camera.Render();
        RenderTexture.active = renderTexture;
        var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // The camera goes back to drawing on screen.
        camera.targetTexture = null;
        RenderTexture.active = null;

        var folder = video ? FramePath : ScreenshotPath;
        Directory.CreateDirectory(folder);
        var path = video
            ? $"{folder}frame{_frame++:D6}.png"
            : $"{folder}{System.DateTime.Now:yyyy-MM-dd_HH-mm-ss}_{Time.frameCount}.png";
        File.WriteAllBytes(path, texture.EncodeToPNG());
        Object.Destroy(texture);
        Object.Destroy(renderTexture);
        return path;
    }

    /// <summary>
    /// Pipes the frames to ffmpeg in the given order and writes an H.264 MP4 beside the screenshots;
    /// quality is the CRF (lower is better). The frames are deleted afterwards, or kept if ffmpeg
    /// fails (its unfinished video is removed).
    /// </summary>
    public static void MakeVideo(string[] images, int frameRate, int quality) {
        Directory.CreateDirectory(ScreenshotPath);
        var output = $"{ScreenshotPath}{System.DateTime.Now:yyyy-MM-dd_HH-mm-ss}.mp4";
        var ffmpeg = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ffmpeg") {
            ArgumentList = {
                "-y", "-loglevel", "error", "-f", "image2pipe", "-framerate", $"{frameRate}", "-i", "-",
                "-c:v", "libx264", "-crf", $"{quality}", "-r", $"{frameRate}", "-pix_fmt", "yuv420p", output
            },
            RedirectStandardInput = true,
            UseShellExecute = false
        });
        foreach (var image in images) {
            var bytes = File.ReadAllBytes(image);
            ffmpeg.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
        }

        ffmpeg.StandardInput.Close();
        ffmpeg.WaitForExit();
        if (ffmpeg.ExitCode != 0) {
            File.Delete(output);
            Debug.Log($"ffmpeg failed ({ffmpeg.ExitCode}); frames kept in {FramePath}");
            return;
        }

        foreach (var image in images)
            File.Delete(image);
        _frame = 0;
        Debug.Log($"Video saved to {output}");
    }
}
