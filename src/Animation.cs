/*
 * Plays sprite-sheet animations. Animation cuts one texture into a grid of equal-sized frames and
 * draws a chosen frame centred on its position. AnimationDriver holds the current Animation and a
 * frame index, and advances that index on a timer. Each Update adds the elapsed milliseconds, and
 * once the interval set by AutoSwitchSetup is reached it steps the index in one of three modes:
 * loop, play once and hold, or back and forth. The Draw overloads then pass the current index to
 * the matching DrawFrame overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Cops_N_Robbers
{
    public class AnimationDriver
    {
        public Animation CurrentAnimation;
        /// <summary>
        /// startframe and endframe bound the range the timed modes play through; SwitchAnimation
        /// resets endframe to the new sheet's last frame but leaves startframe as it was.
        /// </summary>
        private int FrameIndex, startframe, endframe;
        /// <summary>
        /// millisecondChange is the interval between frame steps. It stays 0 until AutoSwitchSetup
        /// runs, so Update then steps on every call.
        /// </summary>
        private double millisecondChange, MillisecondsSinceLastChange;
        /// <summary>
        /// end has two roles: with backAndForth off it selects play-once mode, and with
        /// backAndForth on it is the direction flag (true counts up).
        /// </summary>
        private bool end, backAndForth;

        public AnimationDriver()
        {
            CurrentAnimation = null;
            FrameIndex = 0;
            startframe = 0;
            endframe = 0;
            millisecondChange = 0;
            MillisecondsSinceLastChange = 0;
            end = false;
            backAndForth = false;
        }

        public AnimationDriver(Animation newAnimation)
        {
            SwitchAnimation(newAnimation);
        }

        public void SwitchAnimation(Animation newAnimation)
        {
            // Switching to the animation already playing is a no-op, so calling this every update
            // does not restart the sequence.
            if (CurrentAnimation == newAnimation) return;
            CurrentAnimation = newAnimation;
            FrameIndex = 0;
            endframe = CurrentAnimation.FrameCount()-1;
        }

        public void IncreaseFrameIndex()
        {
            FrameIndex++;
            // Wraps past the last frame, e.g. with 8 frames index 7 becomes 8, then 0.
            if (FrameIndex >= CurrentAnimation.FrameCount()) FrameIndex -= CurrentAnimation.FrameCount();
        }

        public void DecreaseFrameIndex()
        {
            FrameIndex--;
            // Wraps below zero to the last frame, e.g. with 8 frames -1 becomes 7.
            if (FrameIndex < 0) FrameIndex += CurrentAnimation.FrameCount();
        }

        public void SetFrameIndex(int index)
        {
            // Any integer is folded into range by repeated wrapping, e.g. with 8 frames 10 becomes
            // 2 and -3 becomes 5.
            FrameIndex = index;
            while (FrameIndex >= CurrentAnimation.FrameCount()) FrameIndex -= CurrentAnimation.FrameCount();
            while (FrameIndex < 0) FrameIndex += CurrentAnimation.FrameCount();
        }

        public void Update(GameTime gameTime)
        {
            MillisecondsSinceLastChange += gameTime.ElapsedGameTime.TotalMilliseconds;
            // Leftover time is dropped on reset, so with a 100 ms interval and 16.67 ms updates
            // the frame changes on the sixth update (100.02 ms) and the count restarts at 0.
            if (MillisecondsSinceLastChange >= millisecondChange)
            {
                MillisecondsSinceLastChange = 0;
                // backAndForth is checked first, so in that mode end acts only as a direction, not
                // as play-once.
                if (backAndForth) BackAndForth();
                else if (end) End();
                else Loop();
            }
        }


        private void Loop()
        {
            // Steps up to endframe, then jumps back to startframe, e.g. start 2 and end 5 play 2,
            // 3, 4, 5, 2.
            if (FrameIndex < endframe)
                IncreaseFrameIndex();
            else
                SetFrameIndex(startframe);
        }

        private void End()
        {
            // Play-once: the index stops at endframe and stays there on later updates.
            if (FrameIndex < endframe)
                IncreaseFrameIndex();
        }

        private void BackAndForth()
        {
            // The direction is flipped after the step, once the index reaches either bound, e.g.
            // start 0, end 3 and end true give 1, 2, 3, 2, 1, 0, 1.
            if (end)
                IncreaseFrameIndex();
            else
                DecreaseFrameIndex();

            if (FrameIndex >= endframe) end = false;
            else if (FrameIndex <= startframe) end = true;
        }

        public void AutoSwitchSetup(int startingFrame, int endingFrame, double millisecondsChange, bool backAndForth, bool end)
        {
            this.backAndForth = backAndForth;
            this.millisecondChange = millisecondsChange;
            this.endframe = endingFrame;
            this.startframe = startingFrame;
            this.end = end;

            // Playback restarts at startingFrame, not at 0; the index is set directly, without
            // wrapping.
            FrameIndex = startingFrame;
        }

        public int GetFrameIndex()
        {
            return FrameIndex;
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            CurrentAnimation.DrawFrame(spriteBatch, FrameIndex, position, SpriteEffects.None);
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffect, float rotation)
        {
            CurrentAnimation.DrawFrame(spriteBatch, FrameIndex, position, spriteEffect, rotation);
        }
        public void Draw(SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffect, float rotation, float scale)
        {
            CurrentAnimation.DrawFrame(spriteBatch, FrameIndex, position, spriteEffect, rotation, scale);
        }
        public void Draw(SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffect, float rotation, float scale, float layerDepth)
        {
            CurrentAnimation.DrawFrame(spriteBatch, FrameIndex, position, spriteEffect, rotation, scale, layerDepth);
        }
        public void Draw(SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffect, float rotation, float scale, float layerDepth, Color color)
        {
            CurrentAnimation.DrawFrame(spriteBatch, FrameIndex, position, spriteEffect, rotation, scale, layerDepth, color);
        }
    }

    public class Animation
    {
        private Texture2D SourceImage;
        private int Width, Height;
        private byte XIndex, YIndex;
        private Vector2 Origin;
        private List<Rectangle> Frame;

        public Animation(Texture2D sourceImage, int xSize, int ySize, byte numRows, byte numCol)
        {
            Frame = new List<Rectangle>();

            SourceImage = sourceImage;
            Width = xSize;
            Height = ySize;
            XIndex = numRows;
            YIndex = numCol;
            // Origin is the frame centre, using integer division, so a 33-pixel-wide frame gets
            // 16; rotation and scale pivot on it.
            Origin = new Vector2(Width / 2, Height / 2);

            // Frames are listed row by row, so frame i*numCol+j sits at (j*Width, i*Height); in a
            // 2-row, 3-column sheet of 32-pixel frames, frame 4 is at (32, 32).
            for (int i = 0; i < numRows; i++) {
                for (int j = 0; j < numCol; j++) {
                    Frame.Add(new Rectangle(j * Width, i * Height, Width, Height));
                }
            }
        }

        public int FrameCount()
        {
            return Frame.Count;
        }

        public void DrawFrame(SpriteBatch spriteBatch, int frameIndex, Vector2 position, SpriteEffects spriteEffect)
        {
            // An index at or past the frame count draws nothing instead of throwing.
            if (frameIndex >= Frame.Count) return;
            
            // White tint, no rotation, scale 1 and layer depth 0 are the defaults the shorter
            // overloads fill in.
            spriteBatch.Draw(SourceImage, position, Frame[frameIndex],
                Color.White, 0, Origin, 1, spriteEffect, 0);
        }

        public void DrawFrame(SpriteBatch spriteBatch, int frameIndex, Vector2 position, SpriteEffects spriteEffect, float rotation)
        {
            if (frameIndex >= Frame.Count) return;
            
            spriteBatch.Draw(SourceImage, position, Frame[frameIndex],
                Color.White, rotation, Origin, 1, spriteEffect, 0);
        }

        public void DrawFrame(SpriteBatch spriteBatch, int frameIndex, Vector2 position, SpriteEffects spriteEffect, float rotation, float scale)
        {
            if (frameIndex >= Frame.Count) return;

            spriteBatch.Draw(SourceImage, position, Frame[frameIndex],
                Color.White, rotation, Origin, scale, spriteEffect, 0);
        }

        public void DrawFrame(SpriteBatch spriteBatch, int frameIndex, Vector2 position, SpriteEffects spriteEffect, float rotation, float scale, float layerDepth)
        {
            if (frameIndex >= Frame.Count) return;

            spriteBatch.Draw(SourceImage, position, Frame[frameIndex],
                Color.White, rotation, Origin, scale, spriteEffect, layerDepth);
        }

        public void DrawFrame(SpriteBatch spriteBatch, int frameIndex, Vector2 position, SpriteEffects spriteEffect, float rotation, float scale, float layerDepth, Color color)
        {
            if (frameIndex >= Frame.Count) return;

            spriteBatch.Draw(SourceImage, position, Frame[frameIndex],
                color, rotation, Origin, scale, spriteEffect, layerDepth);
        }

        public void DrawFrame(SpriteBatch spriteBatch, int frameIndex, Vector2 position, SpriteEffects spriteEffect, float rotation, Vector2 scale, float layerDepth, Color color)
        {
            if (frameIndex >= Frame.Count) return;

            // This overload takes a Vector2 scale, so width and height can be stretched
            // separately.
            spriteBatch.Draw(SourceImage, position, Frame[frameIndex],
                color, rotation, Origin, scale, spriteEffect, layerDepth);
        }
    }
}
