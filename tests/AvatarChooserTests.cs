/*
 * Tests the avatar chooser game, the Gumowski-Mira fractal and the screenshot saver on a real
 * graphics device, comparing read-back pixels exactly. Each test gets a new game, run for five
 * frames in the constructor and disposed afterwards. Parallel runs are disabled; the screenshot
 * test changes the process-wide current directory.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NewGamePhysics.GraphicalElements;
using NewGamePhysics.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AvatarChooserTests : IDisposable
{
    readonly AvatarChooser.AvatarChooser game = new AvatarChooser.AvatarChooser();

    /// <summary>
    /// Runs five frames so the back buffer holds a drawn picture before any test reads it.
    /// </summary>
    public AvatarChooserTests()
    {
        for (int frame = 0; frame < 5; frame++)
        {
            game.RunOneFrame();
        }
    }

    public void Dispose()
    {
        game.Dispose();
    }

    Color[] BackBuffer()
    {
        // The 900 by 900 size matches what the tests expect: three 300-pixel squares per side.
        Color[] data = new Color[900 * 900];
        game.GraphicsDevice.GetBackBufferData(data);
        return data;
    }

    static Color[] Pixels(Texture2D texture)
    {
        Color[] data = new Color[texture.Width * texture.Height];
        texture.GetData(data);
        return data;
    }

    [Fact]
    public void DrawsAFractalInEachOfTheNineSquares()
    {
        Color[] data = BackBuffer();
        for (int square = 0; square < 9; square++)
        {
            // Squares go row by row, e.g. square 5 gives left 600, top 300; index i picks column i
            // % 300 and row i / 300 within it.
            int left = 300 * (square % 3), top = 300 * (square / 3);
            var pixels = Enumerable.Range(0, 300 * 300)
                .Select(i => data[left + i % 300 + (top + i / 300) * 900]).ToList();
            // No background colour left means the square was fully painted; over 100 white pixels
            // means an orbit was plotted there.
            Assert.DoesNotContain(Color.CornflowerBlue, pixels);
            Assert.True(pixels.Count(p => p == Color.White) > 100, "square " + square);
        }
    }

    [Fact]
    public void ScreenshotSavesTheBackBufferAsANewPngEachTime()
    {
        // A new empty folder makes numbering start at Screenshot-0.png, so exactly one PNG exists
        // after the first call.
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        Screenshot screenshot = new Screenshot();

        screenshot.TakeScreenshot(game.GraphicsDevice);
        string first = Assert.Single(Directory.GetFiles(folder, "*.png"));
        byte[] firstBytes = File.ReadAllBytes(first);
        using (Texture2D saved = Texture2D.FromFile(game.GraphicsDevice, first))
        {
            Assert.Equal(new[] { 900, 900 }, new[] { saved.Width, saved.Height });
            Assert.Equal(BackBuffer(), Pixels(saved));
        }

        // The counter is now 1, so Screenshot-1.png is added and the first file's bytes stay
        // unchanged.
        screenshot.TakeScreenshot(game.GraphicsDevice);
        Assert.Equal(2, Directory.GetFiles(folder, "*.png").Length);
        Assert.Equal(firstBytes, File.ReadAllBytes(first));
    }

    [Fact]
    public void FractalIteratesResetsAndChangesWithMuAndScale()
    {
        GumowskiMiraFractal fractal = new GumowskiMiraFractal(game.GraphicsDevice, 300, 300, 0.008, -0.7, 0.5, 0.0);
        fractal.Scale = 0.4f;

        // one step from (0.5, 0) lands on (0.33, -0.3971): column 189, row 102
        fractal.Iterate(1);
        Assert.Equal(1, fractal.Iterations);
        Color[] pixels = Pixels(fractal.ImageTexture);
        Assert.Equal(new[] { 189 + 102 * 300 }, Enumerable.Range(0, pixels.Length).Where(i => pixels[i] == Color.White));
        Assert.All(pixels, p => Assert.True(p == Color.White || p == Color.Black));

        // At scale 0.03 a point lands in the 300-pixel image only while both coordinates lie
        // within about 16.7 of zero.
        fractal.Scale = 0.03f;
        fractal.Reset(0.0, 0.5);
        Assert.Equal(0, fractal.Iterations);
        Assert.All(Pixels(fractal.ImageTexture), p => Assert.Equal(Color.Black, p));
        fractal.Iterate(10000);
        Assert.Equal(10000, fractal.Iterations);
        Color[] picture = Pixels(fractal.ImageTexture);
        Assert.True(picture.Count(p => p == Color.White) > 1000);

        // Reset clears the pixels and the map is deterministic, so the same start and parameters
        // repeat the picture exactly.
        fractal.Reset(0.0, 0.5);
        fractal.Iterate(10000);
        Assert.Equal(picture, Pixels(fractal.ImageTexture));

        // A change of only 0.001 in Mu must already alter the orbit's picture.
        fractal.Mu = -0.699;
        fractal.Reset(0.0, 0.5);
        fractal.Iterate(10000);
        Assert.NotEqual(picture, Pixels(fractal.ImageTexture));

        fractal.Mu = -0.7;
        fractal.Scale = 0.025f;
        fractal.Reset(0.0, 0.5);
        fractal.Iterate(10000);
        Assert.NotEqual(picture, Pixels(fractal.ImageTexture));
    }
}
