using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using NewGamePhysics.GraphicalElements;
using NewGamePhysics.Utilities;

namespace AvatarChooser
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class AvatarChooser : Microsoft.Xna.Framework.Game
    {
        // the screen is divided into a 3 x 3 grid of large squares
        const int numFractals = 9;
        const int gridstep = 3;
        const int gridsize= 300;
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Effect invertEffect;

        GumowskiMiraFractal[] fractals = new GumowskiMiraFractal[numFractals];

        Screenshot screenshot;
        int mouseScroll = 0;
        int currentIndex=-1;
        bool released=false;
        bool iterated=false;

        /* parameters for the 9 large squares:
         * four fractal parameters,
         * scale zooms the picture in or out,
         * the last value gives the number of iterations to compute
         */
        double[] parameters = {
                                0.008 , -0.7, 0.0, 0.5, 0.03, 3000000,
                                0.008 , -0.8, 0.0, 0.5, 0.024, 3000000,
                                0.008,  -0.9, 0.0, 0.5, 0.019, 3000000,
                                  0.0,  -0.15, 0.0, 0.5, 0.03, 10000000,
                                  0.0,  -0.2,  0.5,   0.0, 0.03, 10000000,
                                  0.0,  -0.22, 0.0, 0.5, 0.016, 10000000,
                                  0.0,  -0.31, 0.0, 0.5, 0.008, 5000000,
                                  0.0,  -0.55, 0.0, 0.5, 0.020, 5000000,
                                  0.0,  -0.23, 0.0, 0.5, 0.020, 4000000
                              };

        public AvatarChooser()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = 900;
            graphics.PreferredBackBufferHeight = 900;
            IsMouseVisible = true;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            screenshot = new Screenshot();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            invertEffect = Content.Load<Effect>(@"Effects\Invert");

            for (int i = 0; i < numFractals; i++)
            {
                fractals[i] = new GumowskiMiraFractal(GraphicsDevice, gridsize, gridsize, 
                    parameters[0+6*i], 
                    parameters[1 + 6 * i],
                    parameters[2 + 6 * i],
                    parameters[3 + 6 * i]);
                fractals[i].Scale = (float)parameters[4 + 6 * i];
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                Exit();

            KeyboardState keyboardState = Keyboard.GetState();
            MouseState mouseState = Mouse.GetState();
            int x = mouseState.X;
            int y = mouseState.Y;
            double xPos = 2.0 * ((x % gridsize) - 150.0) / gridsize;
            double yPos = 2.0 * ((y % gridsize) - 150.0) / gridsize;
            int index = (x / gridsize) + (y / gridsize) * gridstep;
            currentIndex = -1;
            if (x >= 0 && x < gridstep * gridsize && y >= 0 && y < gridstep * gridsize &&
                index >= 0 && index < numFractals)
            {
                currentIndex = index;
                if (released)
                {
                    if (mouseState.LeftButton == ButtonState.Pressed ||
                        mouseState.RightButton == ButtonState.Pressed)
                    {
                        if (mouseState.LeftButton == ButtonState.Pressed)
                        {
                            fractals[index].Mu = fractals[index].Mu + 0.001;
                        }
                        else
                        {
                            fractals[index].Mu = fractals[index].Mu - 0.001;
                        }
                        fractals[index].Reset(xPos, yPos);
                        iterated = false;
                        released = false;
                    }

                    if (mouseScroll != mouseState.ScrollWheelValue)
                    {
                        fractals[index].Scale = fractals[index].Scale + 0.00001f * (mouseScroll - mouseState.ScrollWheelValue);
                        mouseScroll = mouseState.ScrollWheelValue;
                        fractals[index].Reset(xPos, yPos);
                        iterated = false;
                        released = false;
                    }
                    if (keyboardState.IsKeyDown(Keys.PrintScreen))
                    {
                        screenshot.TakeScreenshot(GraphicsDevice);
                        released = false;
                    }
                }
                else
                {
                    if (mouseState.LeftButton == ButtonState.Released &&
                        mouseState.RightButton == ButtonState.Released &&
                        keyboardState.GetPressedKeys().Length == 0)
                    {
                        released = true;
                        mouseScroll = mouseState.ScrollWheelValue;
                    }
                }
            }

            if (!iterated)
            {
                iterated = true;
                for (int i = 0; i < numFractals; i++)
                {
                    int iterations = (int)parameters[5 + 6 * i];
                    // iterate 10,000 points until the iteration count has been reached for this fractal
                    if (fractals[i].Iterations < iterations)
                    {
                        iterated = false;
                        fractals[i].Iterate(10000);
                    }
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin();
            for (int i = 0; i < numFractals; i++)
            {
                spriteBatch.Draw(fractals[i].ImageTexture, new Vector2(gridsize*(i%gridstep), gridsize*(i/gridstep)), Color.White);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }

    #if WINDOWS || XBOX
    static class AvatarChooserProgram
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (AvatarChooser game = new AvatarChooser())
            {
                game.Run();
            }
        }
    }
    #endif
}
