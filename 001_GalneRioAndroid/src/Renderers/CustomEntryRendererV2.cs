/*
 * Gives the Android text field behind a CustomEntryV2 the same keyboard handling as
 * CustomEntryRenderer. It maps ReturnType to the IME action and label, and wires the keyboard
 * action to Unfocus and Completed. It differs only in styling: it sets right padding alone and
 * keeps the base renderer's background. ReturnType is applied once, when the element attaches.
 */
namespace GalneRio.Droid.Renderer
{
	using Android.Content;
	using Android.Graphics.Drawables;
	using Android.Support.V4.Content;
	using Android.Util;
	using GalneRio.Core.Controls;
	using GalneRio.Droid.Renderer;
	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;
	using ReturnType = GalneRio.Core.Controls.ReturnType;

	public class CustomEntryRendererV2 : EntryRenderer
	{
		public CustomEntryRendererV2()
			: base(Android.App.Application.Context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);
			// The cast throws if the element is not a CustomEntryV2; a null Element passes through
			// and is skipped below.
			var entry = (CustomEntryV2)Element;
			if (Control != null)
			{
				if (entry != null)
				{
					SetReturnType(entry);

					Control.EditorAction += (sender, args) =>
						{
							// Focus stays only for Next, so the form can advance to the following
							// field.
							if (entry.ReturnType != ReturnType.Next)
							{
								entry.Unfocus();
							}

							entry.InvokeCompleted();
						};
				}

				// 25 pixels on the right only; the left, top and bottom are zeroed.
				Control.SetPadding(0, 0, 25, 0);
			}
		}

		void SetReturnType(CustomEntryV2 entry)
		{
			switch (entry.ReturnType)
			{
				case ReturnType.Go:
					Control.ImeOptions = Android.Views.InputMethods.ImeAction.Go;
					Control.SetImeActionLabel("Go", Android.Views.InputMethods.ImeAction.Go);
					break;
				case ReturnType.Next:
					Control.ImeOptions = Android.Views.InputMethods.ImeAction.Next;
					Control.SetImeActionLabel("Next", Android.Views.InputMethods.ImeAction.Next);
					break;
				case ReturnType.Send:
					Control.ImeOptions = Android.Views.InputMethods.ImeAction.Send;
					Control.SetImeActionLabel("Send", Android.Views.InputMethods.ImeAction.Send);
					break;
				case ReturnType.Search:
					Control.ImeOptions = Android.Views.InputMethods.ImeAction.Search;
					Control.SetImeActionLabel("Search", Android.Views.InputMethods.ImeAction.Search);
					break;
				// Unmatched ReturnType values fall back to Done.
				default:
					Control.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
					Control.SetImeActionLabel("Done", Android.Views.InputMethods.ImeAction.Done);
					break;
			}
		}
	}
}
