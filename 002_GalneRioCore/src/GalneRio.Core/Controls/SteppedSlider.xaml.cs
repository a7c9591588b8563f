/*
 * Turns a Slider into a stepped picker over a list of strings, with one label shown under each
 * stop. BuildSlider sets the slider range to the list's indices and restores the position of the
 * current Value. Each move is rounded to a whole index, and the string at that index is written to
 * the two-way Value. Labels are rebuilt whenever the slider's height changes, or its width changes
 * once a height is known, because label widths and margins come from the slider's measured size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalneRio.Core.Resources;
using GalneRio.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SteppedSlider : ContentView
    {
        public static readonly BindableProperty ValuesProperty =
          BindableProperty.Create(propertyName: nameof(Values), returnType: typeof(List<string>), declaringType: typeof(SteppedSlider), defaultValue: null, defaultBindingMode: BindingMode.Default);

        public static readonly BindableProperty ValueProperty =
          BindableProperty.Create(propertyName: nameof(Value), returnType: typeof(string), declaringType: typeof(SteppedSlider), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

		public List<string> Values
        {
            get => (List<string>)GetValue(ValuesProperty);
            set => SetValue(ValuesProperty, value);
        }

		public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

		public SteppedSlider()
		{
			InitializeComponent();
            slider.BindingContext = this;

            slider.PropertyChanged += (sender, e) =>
            {
                var slider = (Slider)sender;
                // Width changes rebuild only once the height is positive, because the label layout
                // subtracts and halves the height.
                if (e.PropertyName == "Height")
                {
                    BuildSlider();
                }
                else if (e.PropertyName == "Width" && slider.Height > 0)
                {
                    BuildSlider();
                }
            };
		}

        void Slider_ValueChanged(object sender, ValueChangedEventArgs e) 
        {
            // Snaps to the nearest index, so 2.6 gives 3 and Value becomes Values[3]; Math.Round
            // rounds halves to even, so 2.5 gives 2.
            slider.Value = (double)Math.Round(e.NewValue);
            Value = Values[(int)slider.Value];
        }

        void SetBindingVals(string[] vals)
        {
            this.Values = vals.ToList();
        }

        public void BuildSlider()
        {
            if (Values != null)
            {
                stack.Children.Clear();

                // With n values the range is 0 to n-1, one step per entry, which keeps the rounded
                // slider value a valid list index.
                slider.Maximum = Values.Count - 1;
                slider.Minimum = 0;

                // A Value that is not in the list puts the thumb on the first entry.
                if (Values.Contains(Value))
                    slider.Value = Values.IndexOf(Value);
                else
                    slider.Value = 0;

                var textWidth = DependencyService.Get<CalculateTextWidth>();
                var sliderHeight = slider.Height;
                // Spacing per label is the track width minus one slider height, split over the n-1
                // gaps; for width 330, height 30 and 5 values that is (330-30)/4 = 75.
                var actualWidth = (slider.Width - sliderHeight) / (Values.Count - 1);

                for (int i = 0; i < Values.Count; i++)
                {
                    var thumbSpace = 30;
                    // Half the height minus 15, since thumbSpace/2 is integer division; height 30
                    // gives 0, height 50 gives 10, and negatives are clamped to 0 below.
                    double rangeSpace = (sliderHeight / 2) - (thumbSpace / 2);
                    int marginRight = 0;
                    // The first label is shifted right by 10 and the last pulled left by 10
                    // through the left margin.
                    if (i == 0)
                        marginRight = 10;
                    if (i == Values.Count - 1)
                        marginRight = -10;

                    rangeSpace = rangeSpace > 0 ? rangeSpace : 0;

                    // The last label is sized to the slider height and end-aligned so it sits at
                    // the track's end; the others take actualWidth minus rangeSpace, e.g. 75 - 0 =
                    // 75.
                    var lbl = new Label
                    {
                        Text = Values[i].ToString(),
                        WidthRequest = i == Values.Count - 1 ? sliderHeight - rangeSpace : actualWidth - rangeSpace,
                        HorizontalTextAlignment = i == Values.Count - 1 ? TextAlignment.End : TextAlignment.Start,
                        Margin = new Thickness(marginRight, 0, rangeSpace, 10),
                        LineBreakMode = LineBreakMode.NoWrap
                    };
                    lbl.BindingContext = this;
                    // Binds the label color to this control's TextColor through
                    // BoolToColorConverter, and then also assigns black directly.
                    lbl.SetBinding(Label.TextColorProperty, new Binding("TextColor", BindingMode.TwoWay, new BoolToColorConverter()));
                    lbl.TextColor = Color.Black;
                    lbl.IsEnabled = true;
                    stack.Children.Add(lbl);
                }
            }
        }
    }
}
