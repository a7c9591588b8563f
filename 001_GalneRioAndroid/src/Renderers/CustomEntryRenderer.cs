/*
 * Adapts the Android text field behind a CustomEntry to the soft keyboard and styles it. After the
 * base renderer creates Control, SetReturnType maps the entry's ReturnType to the keyboard's
 * action button, and an EditorAction handler makes that button raise the Forms Completed event.
 * The field also gets horizontal padding and a transparent background. ReturnType is read only at
 * attach time, so later changes do not relabel the key.
 */
namespace GalneRio.Droid.Renderer
{
	using Android.Content;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using GalneRio.Core.Controls;
	using GalneRio.Droid.Renderer;
	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;
	using ReturnType = GalneRio.Core.Controls.ReturnType;

	public class CustomEntryRenderer : EntryRenderer
	{
		public CustomEntryRenderer()
			: base(Android.App.Application.Context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);
			// A direct cast, so it throws if this renderer is attached to an Entry that is not a
			// CustomEntry; Element can be null when detaching.
			var entry = (CustomEntry)this.Element;
			if (this.Control != null)
			{
				if (entry != null)
				{
					this.SetReturnType(entry);

					this.Control.EditorAction += (sender, args) =>
						{
							// Next keeps focus so the app can move on to another field; every
							// other action drops focus before Completed fires.
							if (entry.ReturnType != ReturnType.Next)
							{
								entry.Unfocus();
							}

							entry.InvokeCompleted();
						};
				}

				// Padding is in pixels: 25 on the left and right, none on the top or bottom.
				this.Control.SetPadding(25, 0, 25, 0);
				this.Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
			}
		}

		private void SetReturnType(CustomEntry entry)
		{
			switch (entry.ReturnType)
			{
				case ReturnType.Go:
					this.Control.ImeOptions = Android.Views.InputMethods.ImeAction.Go;
					this.Control.SetImeActionLabel("Go", Android.Views.InputMethods.ImeAction.Go);
					break;
				case ReturnType.Next:
					this.Control.ImeOptions = Android.Views.InputMethods.ImeAction.Next;
					this.Control.SetImeActionLabel("Next", Android.Views.InputMethods.ImeAction.Next);
					break;
				case ReturnType.Send:
					this.Control.ImeOptions = Android.Views.InputMethods.ImeAction.Send;
					this.Control.SetImeActionLabel("Send", Android.Views.InputMethods.ImeAction.Send);
					break;
				case ReturnType.Search:
					this.Control.ImeOptions = Android.Views.InputMethods.ImeAction.Search;
					this.Control.SetImeActionLabel("Search", Android.Views.InputMethods.ImeAction.Search);
					break;
				// Any ReturnType without its own case gets a Done key.
				default:
					this.Control.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
					this.Control.SetImeActionLabel("Done", Android.Views.InputMethods.ImeAction.Done);
					break;
			}
		}
	}
}
