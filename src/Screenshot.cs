using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NewGamePhysics.Utilities
{
    /// <summary>
    /// Saves the back buffer as a PNG file in the working directory.
    /// </summary>
    public class Screenshot
    {
        int number = 0;

        /// <summary>
        /// Saves the back buffer as Screenshot-N.png, N the first number whose file does not exist yet.
        /// </summary>
        public void TakeScreenshot(GraphicsDevice graphicsDevice)
        {
            int width = graphicsDevice.PresentationParameters.BackBufferWidth;
            int height = graphicsDevice.PresentationParameters.BackBufferHeight;
            Color[] data = new Color[width * height];
            graphicsDevice.GetBackBufferData(data);

            string fileName;
            do
            {
                fileName = "Screenshot-" + number++ + ".png";
            } while (File.Exists(fileName));

            using (Texture2D texture = new Texture2D(graphicsDevice, width, height))
            using (FileStream stream = File.Create(fileName))
            {
                texture.SetData(data);
                texture.SaveAsPng(stream, width, height);
            }
        }
    }
}
