using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Aoob2
{
	/// <summary>
	/// Helper class represents a single entry in a MenuScreen. By default this
	/// class only knows how to draw itself as a simple text string, but it
	/// is designed to be subclassed in order to implement custom drawing,
	/// animation, or different types of menu entries.
	/// </summary>
	internal class MenuEntry
	{
		#region Fields
		string text;
		float selectionFade;
		#endregion
		#region Properties
		/// <summary>
		/// Gets or sets the text of this menu entry.
		/// </summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}
		#endregion
		#region Events
		/// <summary>
		/// Event raised when the menu entry is selected.
		/// </summary>
		public event EventHandler<EventArgs> Selected;
		/// <summary>
		/// Method for raising the Selected event.
		/// </summary>
		protected internal virtual void OnSelectEntry()
		{
			if (Selected != null)
				this.Selected(this, EventArgs.Empty);
		}
		#endregion
		#region Initialization
		/// <summary>
		/// Constructs a new menu entry with the specified text.
		/// </summary>
		public MenuEntry(string text)
		{
			this.text = text;
		}
		#endregion
		#region Update and Draw
		/// <summary>
		/// Updates the menu entry.
		/// </summary>
		public virtual void Update(MenuScreen screen, bool isSelected,
														 GameTime gameTime)
		{
			// there is no such thing as a selected item on Windows Phone, so we always
			// force isSelected to be false
#if WINDOWS_PHONE
			isSelected = false;
#endif
			// When the menu selection changes, entries gradually fade between
			// their selected and deselected appearance, rather than instantly
			// popping to the new state.
			float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
			if (isSelected)
				selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
			else
				selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
		}
		/// <summary>
		/// Draws the menu entry. This can be overridden to customize the appearance.
		/// </summary>
		public virtual void Draw(MenuScreen screen, Vector2 position,
														 bool isSelected, GameTime gameTime)
		{
			// there is no such thing as a selected item on Windows Phone, so we always
			// force isSelected to be false
#if WINDOWS_PHONE
			isSelected = false;
#endif
			// Draw the selected entry in yellow, otherwise white.
			Color color = isSelected ? Color.Yellow : Color.White;
			// Pulsate the size of the selected menu entry.
			double time = gameTime.TotalGameTime.TotalSeconds;
			float pulsate = (float)Math.Sin(time * 6) + 1;
			float scale = 1 + pulsate * 0.05f * selectionFade;
			// Modify the alpha to fade text out during transitions.
			color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);
			// Draw text, centered on the middle of each line.
			ScreenManager screenManager = screen.ScreenManager;
			SpriteBatch spriteBatch = screenManager.SpriteBatch;
			SpriteFont font = screenManager.Font;
			Vector2 origin = new Vector2(0, font.LineSpacing / 2);
			spriteBatch.DrawString(font, text, position, color, 0,
														 origin, scale, SpriteEffects.None, 0);
		}
		/// <summary>
		/// Queries how much space this menu entry requires.
		/// </summary>
		public virtual int GetHeight(MenuScreen screen)
		{
			return screen.ScreenManager.Font.LineSpacing;
		}
		#endregion
	}
}
