using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NewGamePhysics.GraphicalElements
{
    /// <summary>
    /// The orbit of one point under the Gumowski-Mira map, plotted
    /// white on black into a texture as it is iterated.
    /// </summary>
    public class GumowskiMiraFractal
    {
        int width;
        int height;
        double a;
        double x;
        double y;
        Color[] pixels;

        public double Mu { get; set; }

        /// <summary>
        /// Zoom: a point (x, y) is drawn at (0.5 + x * Scale, 0.5 + y * Scale) of the image size.
        /// </summary>
        public float Scale { get; set; }

        /// <summary>
        /// The number of points computed since the start or the last Reset.
        /// </summary>
        public int Iterations { get; private set; }

        public Texture2D ImageTexture { get; private set; }

        public GumowskiMiraFractal(GraphicsDevice graphicsDevice, int width, int height,
            double a, double mu, double x, double y)
        {
            this.width = width;
            this.height = height;
            this.a = a;
            Mu = mu;
            pixels = new Color[width * height];
            ImageTexture = new Texture2D(graphicsDevice, width, height);
            Reset(x, y);
        }

        /// <summary>
        /// Starts the orbit again from (x, y) on a black image.
        /// </summary>
        public void Reset(double x, double y)
        {
            this.x = x;
            this.y = y;
            Iterations = 0;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Color.Black;
            }
            ImageTexture.SetData(pixels);
        }

        double G(double x)
        {
            return Mu * x + 2.0 * (1.0 - Mu) * x * x / (1.0 + x * x);
        }

        /// <summary>
        /// Takes the orbit count steps further and plots each new point.
        /// </summary>
        public void Iterate(int count)
        {
            for (int i = 0; i < count; i++)
            {
                double xNew = y + a * (1.0 - 0.05 * y * y) * y + G(x);
                y = -x + G(xNew);
                x = xNew;
                double column = width * (0.5 + x * Scale);
                double row = height * (0.5 + y * Scale);
                if (column >= 0 && column < width && row >= 0 && row < height)
                {
                    pixels[(int)column + (int)row * width] = Color.White;
                }
            }
            Iterations += count;
            ImageTexture.SetData(pixels);
        }
    }
}
