/*
 * Holds one sprite sheet image and its drawing parameters, and steps through a grid of frames that
 * are all the same size. GenerateFrameList cuts the sheet into rectangles row by row. Each
 * frame-size or grid setter rebuilds that list and then re-selects the current frame. The Frame
 * setter copies the chosen rectangle into sourceRectangle, which is what gets drawn. Update moves
 * frame according to playMode, using timer to count how many frames are owed at framesPerSecond.
 * Because this is a struct, copies share one frameList object, so rebuilding the list through one
 * copy changes what every copy indexes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;


namespace Cops_N_Robbers
{
    /// <summary>
    /// This is a struct that represents an animated 2D sprite sheet.
    /// </summary>
    public struct Animate2DwithFormat
    {
        /// <summary>
        /// Used only to reach the GraphicsDevice: the constructor needs it for the placeholder
        /// texture, and the screen-centre helpers need it for the viewport.
        /// </summary>
        private GraphicsDeviceManager graphics;
        public Rectangle displayArea;
        public Rectangle sourceRectangle;

        private Texture2D img;
        public Texture2D image
        {
            get { return img; }
            set
            {
                // Assigning a new image resets displayArea and sourceRectangle to the whole
                // texture. The selected frame is no longer shown until Frame or one of the frame
                // setters assigns sourceRectangle again.
                img = value;
                displayArea = new Rectangle(0, 0, img.Width, img.Height);
                sourceRectangle = new Rectangle(0, 0, img.Width, img.Height);
            }
        }

        public Vector2 position;
        public Color color;
        public float rotation;
        public Vector2 origin;
        public float scaleF;
        public Vector2 scaleV;
        public SpriteEffects spriteEffects;
        public float layerdepth;

        public bool active;
        public AnimateState playMode;
        public int startFrame;
        public int endFrame;
        public int animateDirection;
        public float framesPerSecond;
        /// <summary>
        /// Fractional count of frames owed. Update adds elapsed seconds times framesPerSecond and
        /// steps once the value passes 1, then sets it to 0, so any remainder is dropped.
        /// </summary>
        float timer;
        public bool isPlaying;

        /// <summary>
        /// Source rectangles of the grid in row-major order. The frame field indexes into this
        /// list, and FrameCount is its length.
        /// </summary>
        List<Rectangle> frameList;
        private int frame;
        private Vector2 frameImageSize;
        private Vector2 frameGridSize;
        public int Frame
        {
            get { return frame; }
            set
            {
                // The value must be a valid index from 0 to FrameCount - 1. It is stored before
                // the list lookup, so an out-of-range value leaves frame changed when the List
                // indexer throws.
                frame = value;
                sourceRectangle = frameList[frame];
            }
        }

        public Vector2 FrameImageSize
        {
            get { return frameImageSize; }
            set
            {
                frameImageSize = value;
                // The list is rebuilt before re-selecting, and the current frame index is kept.
                // That index must still exist in the new list; for example, frame 5 needs at least
                // 6 cells.
                GenerateFrameList();
                sourceRectangle = frameList[frame];
            }
        }

        public float FrameWidth
        {
            get { return frameImageSize.X; }
            set
            {
                frameImageSize.X = value;
                GenerateFrameList();
                sourceRectangle = frameList[frame];
            }
        }

        public float FrameHeight
        {
            get { return frameImageSize.Y; }
            set
            {
                frameImageSize.Y = value;
                GenerateFrameList();
                sourceRectangle = frameList[frame];
            }
        }

        public Vector2 FrameGridSize
        {
            get { return frameGridSize; }
            set
            {
                frameGridSize = value;
                GenerateFrameList();
                sourceRectangle = frameList[frame];
            }
        }
        public float FrameNumColumns
        {
            get { return frameGridSize.X; }
            set
            {
                // The column count is stored as a float but truncated when the list is built, so
                // 2.7 columns gives 2 cells per row.
                frameGridSize.X = value;
                GenerateFrameList();
                sourceRectangle = frameList[frame];
            }
        }
        public float FrameNumRows
        {
            get { return frameGridSize.Y; }
            set
            {
                frameGridSize.Y = value;
                GenerateFrameList();
                sourceRectangle = frameList[frame];
            }
        }

        public int FrameCount
        {
            get { return frameList.Count; }
        }

        public Animate2DwithFormat(GraphicsDeviceManager gdm, bool currActive)
        {
            graphics = gdm;
            // A blank 128 x 128 texture gives the size fields something to measure before a real
            // sheet is assigned. With the default frameImageSize and a 1 x 1 grid, this yields one
            // frame covering the whole texture.
            img = new Texture2D(graphics.GraphicsDevice, 128, 128);
            displayArea = new Rectangle(0, 0, img.Width, img.Height);
            sourceRectangle = new Rectangle(0, 0, img.Width, img.Height);

            position = Vector2.Zero;
            color = Color.White;
            rotation = 0;
            origin = Vector2.Zero;
            scaleF = 1f;
            scaleV = Vector2.One;
            spriteEffects = SpriteEffects.None;
            layerdepth = 0;

            playMode = AnimateState.PlayOnce;
            startFrame = 0;
            endFrame = 1;
            animateDirection = 1;
            framesPerSecond = 30;
            timer = 0;
            isPlaying = false;

            frameList = new List<Rectangle>();
            frame = 0;
            frameImageSize = new Vector2(128, 128);
            frameGridSize = Vector2.One;

            active = currActive;

            // Must run last, after frameList is allocated and both size fields are set, because it
            // reads all three.
            GenerateFrameList();
        }

        /// <summary>
        /// Update the animation sprite.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            int thisFrame = 0;
            switch (playMode)
            {
                case AnimateState.None:
                    break;

                case AnimateState.PlayOnce:
                    // Worked timing: at 30 fps and 60 updates per second, each update adds 0.5, so
                    // timer goes 0.5, 1.0, 1.5. The test is strictly greater than 1, so the frame
                    // steps on every third update.
                    timer += (float)gameTime.ElapsedGameTime.TotalSeconds * framesPerSecond;
                    if (timer > 1)
                    {
                        thisFrame = frame + animateDirection;

                        // Stepping past either end sets animateDirection to 0. Later updates then
                        // add nothing and the frame stays at the clamped end, so replaying needs
                        // animateDirection set back to 1 or -1 by the caller.
                        if (animateDirection == -1 && thisFrame < startFrame)
                        {
                            animateDirection = 0;
                            isPlaying = false;
                        }
                        if (animateDirection == 1 && thisFrame > endFrame)
                        {
                            animateDirection = 0;
                            isPlaying = false;
                        }

                        // The clamp keeps the result inside startFrame..endFrame, which holds the
                        // last frame in place once the run ends.
                        thisFrame = (int)MathHelper.Clamp(thisFrame, startFrame, endFrame);
                        Frame = thisFrame;
                        timer = 0;
                    }

                    break;

                case AnimateState.PlayLooped:
                    timer += (float)gameTime.ElapsedGameTime.TotalSeconds * framesPerSecond;
                    if (timer > 1)
                    {
                        thisFrame = frame + animateDirection;

                        // Looping jumps to the opposite end instead of stopping, in whichever
                        // direction animateDirection points.
                        if (animateDirection == -1 && thisFrame < startFrame)
                            thisFrame = endFrame;
                        if (animateDirection == 1 && thisFrame > endFrame)
                            thisFrame = startFrame;

                        thisFrame = (int)MathHelper.Clamp(thisFrame, startFrame, endFrame);
                        Frame = thisFrame;
                        timer = 0;
                    }

                    break;

                case AnimateState.PlayBackAndForth:
                    timer += (float)gameTime.ElapsedGameTime.TotalSeconds * framesPerSecond;
                    // Direction is chosen from the current frame before stepping, so the animation
                    // bounces: at endFrame it turns to -1 and at startFrame to 1. Frames in
                    // between keep the previous direction.
                    if (Frame == startFrame)
                        animateDirection = 1;
                    if (Frame == endFrame)
                        animateDirection = -1;
                    if (timer > 1)
                    {
                        Frame += animateDirection;
                        timer = 0;
                    }

                    break;

                // The stop modes act on every Update call, so StopAtBeginning and StopAtEnd keep
                // forcing their frame for as long as playMode stays set.
                case AnimateState.Stop:
                    isPlaying = false;
                    break;

                case AnimateState.StopAtBeginning:
                    Frame = startFrame;
                    isPlaying = false;
                    break;

                case AnimateState.StopAtEnd:
                    Frame = endFrame;
                    isPlaying = false;
                    break;

            }
        }

        /// <summary>
        /// Calculate the source bounds of each frame and add them to the
        /// frameList "list of Rectangles"
        /// </summary>
        private void GenerateFrameList()
        {
            // Cells are laid out row by row, so index = row * columns + column. Example: 32 x 32
            // frames in 4 columns and 2 rows give 8 rectangles, and index 5 is column 1, row 1, at
            // (32, 32).
            frameList.Clear();

            int width  = (int)frameImageSize.X;
            int height = (int)frameImageSize.Y;

            for (int y = 0; y < (int)frameGridSize.Y; y++)
            {
                for (int x = 0; x < (int)frameGridSize.X; x++)
                {
                    frameList.Add(new Rectangle(x * width, y * height, width, height));
                }
            }
        }

        /// <summary>
        /// Get center of screen position.
        /// </summary>
        /// <returns></returns>
        public Vector2 CenterScreen()
        {
            // Half the current viewport size, read on each call so it follows viewport changes.
            return new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f);
        }

        public void setPositionToCenterScreen()
        {
            position = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f);
        }


        /// <summary>
        /// Get center of full image position.
        /// </summary>
        /// <returns></returns>
        public Vector2 CenterImage()
        {
            return new Vector2(img.Width / 2f, img.Height / 2f);
        }

        public void setOriginToCenterImage()
        {
            origin = new Vector2(img.Width / 2f, img.Height / 2f);
        }


        /// <summary>
        /// Get center of a single frame position.
        /// </summary>
        /// <returns></returns>
        public Vector2 CenterFrame()
        {
            // Uses the single-frame size rather than the whole texture that CenterImage uses. For
            // a multi-frame sheet this is the centre of the drawn source rectangle.
            return new Vector2(frameImageSize.X / 2, frameImageSize.Y / 2);
        }

        public void setOrigintoCenterFrame()
        {
            origin = new Vector2(frameImageSize.X / 2, frameImageSize.Y / 2);
        }
    }
}
