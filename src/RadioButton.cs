using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Group of checkboxes where exactly one index is selected at a time.
    /// </summary>
    public class RadioButton : XNA_UI
    {
        private GraphicsDeviceManager graphDevMan;//from which we obtain graphicsdevice
        private SpriteBatch spriteBatch;

        private MouseState mouseState;//the state of the mouse
        private MouseState prev_mouseState;//the previous state of the mouse


        public List<CheckBox> buttons;//list of buttons
        private int hoverButton;
        private int selectedButton;
        private bool mouseOver;

        //properties
        public int UI_HoverValue 
        {
            get { return hoverButton; }
        }

        public int UI_Value//will also signal the toggle of the checkbox based on value
        {
            get { return selectedButton; }
            set 
            {
                selectedButton = value;
                // Clamps to the existing buttons. The group always holds at least the one button
                // made in the constructor.
                selectedButton = (int)MathHelper.Clamp(selectedButton, 0, buttons.Count - 1);
            }
        }

        public bool MouseOver //true if the mouse is within radiobutton collection
        {
            get { return mouseOver; }
        }


        //constructor
        public RadioButton(GraphicsDeviceManager gdm, SpriteBatch sb)
        {
            graphDevMan = gdm;//public facing assignment to have the opportunity to pass in these variables
            spriteBatch = sb;
            buttons = new List<CheckBox>();//init buttons
            CheckBox newCheckBox = new CheckBox(gdm, spriteBatch);//create one new checkbox
            // The group starts with one button, so index 0 is valid before addButton is called.
            buttons.Add(newCheckBox);//add that one checkbox

            mouseOver = false;//no true until mouse is over
            prev_mouseState = Mouse.GetState();//the mouse state from last update
        }

        /// <summary>
        ///add more buttons to the list system
        /// </summary>
        public void addButton()
        {
            CheckBox newCheckBox = new CheckBox(graphDevMan, spriteBatch);//create checkbox
            buttons.Add(newCheckBox);//add checkbox to list
        }

        /// <summary>
        ///iterate through all buttons and turn off the one and only
        /// </summary>
        public void Update(GameTime gameTime, Point mousePos)
        {
            mouseState = XNA_Global.ms;
            mouseOver = false;//init state

            int count = 0;//count accumulate and match selectedbutton's value by comparing if(count == selectedButton)
            foreach (CheckBox c in buttons)
            {
                // Each checkbox toggles itself here. The second pass below overrides that with the
                // group's selection.
                c.Update(gameTime, mousePos);//update first to know c.UI_Value

                //if the mouse is over a checkbox then index equals count
                if (c.MouseOver)
                {
                    mouseOver = true;//turn the mouseOver to true 
                    hoverButton = count;//set hover to count for whichever
                }

                //if mouse pressed but was not pressed prev mouse state
                if (c.MouseOver && mouseState.LeftButton == ButtonState.Pressed && prev_mouseState.LeftButton != ButtonState.Pressed)
                {
                    // If buttons overlap, the last clicked one in the list becomes the selection.
                    c.UI_Value = true;//turn on selected
                    selectedButton = count;//set to the current index
                }
                count++;//accumulate index
            }

            
                // Forces only selectedButton on and the rest off. This undoes a checkbox switching
                // itself off when it was already selected.
                count = 0;//reset               
                foreach (CheckBox c in buttons)
                {
                    if (count == selectedButton)//convert only the selected button on
                        c.UI_Value = true;
                    else//convert the rest off
                        c.UI_Value = false;
                    // Updated again so the image matches the forced value. The checkbox's own
                    // previous mouse state now equals the current one, so it does not toggle a
                    // second time.
                    c.Update(gameTime, mousePos);
                    count++;
                }
            
            // Stored after both passes, so a single press selects once.
            prev_mouseState = mouseState;//toggle
        }

        /// <summary>
        ///draw all the buttons one by one
        /// </summary>
        public void Draw()
        {
            foreach (CheckBox c in buttons)
                c.Draw();
        }
    }
}
