/*
 * Implements a numeric up-down control over decimal values whose range wraps around instead of
 * clamping. It can show hexadecimal or decimal text and speeds up while an arrow key is held.
 * Typed text flows through ParseText, which wraps and stores the value via SetValue;
 * UpdateEditText then reformats the text. The up/down buttons add or subtract the increment, which
 * a duration-sorted step list can replace while the key is held. Between BeginInit and EndInit,
 * range checks and text updates are suspended, and EndInit wraps whatever value was set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using App2;
using Theme;

namespace App.Printing
{
	[DefaultEvent("ValueChanged")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[DefaultBindingProperty("Value")]
	[DefaultProperty("Value")]
	[ComVisible(false)]
	internal class DecimalUpDown : UpDownBase, ISupportInitialize
	{
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		[SpecialName]
		public StepCollection GetSteps()
		{
			bool flag = this.steps == null;
			if (flag)
			{
				this.steps = new StepCollection();
			}
			return this.steps;
		}

		[SpecialName]
		public int GetDecimalPlaces()
		{
			int result = this.decimalPlaces;
			return result;
		}

		[SpecialName]
		public void SetDecimalPlaces(int value)
		{
			// Accepts 0 to 99 places inclusive.
			bool flag = value < 0 || value > 99;
			if (flag)
			{
				throw new ArgumentOutOfRangeException(ResourceStrings.ajkp());
			}
			this.decimalPlaces = value;
			this.UpdateEditText();
		}

		[SpecialName]
		public bool GetHexadecimal()
		{
			bool result = this.hexadecimal;
			return result;
		}

		[SpecialName]
		public void SetHexadecimal(bool value)
		{
			this.hexadecimal = value;
			this.UpdateEditText();
		}

		[SpecialName]
		public decimal GetIncrement()
		{
			// A stepIndex of -1 means no acceleration step has been reached yet. Once a step is
			// active, its value replaces the configured increment.
			bool flag = this.stepIndex != -1;
			decimal result;
			if (flag)
			{
				result = this.GetSteps().GetStep(this.stepIndex).GetValue();
			}
			else
			{
				result = this.increment;
			}
			return result;
		}

		[SpecialName]
		public void SetIncrement(decimal value)
		{
			// Zero is accepted; only negative increments are rejected.
			bool flag = value < decimal.Zero;
			if (flag)
			{
				throw new ArgumentOutOfRangeException(ResourceStrings.ajkq());
			}
			this.increment = value;
		}

		[SpecialName]
		public decimal GetMaximum()
		{
			return this.maximum;
		}

		[SpecialName]
		public void SetMaximum(decimal value)
		{
			// Lowering the maximum below the minimum pulls the minimum down with it. The current
			// value is then wrapped: with min 0, a value of 80 and a new max of 50, it becomes 0 +
			// 30 % 50 = 30.
			this.maximum = value;
			bool flag = this.minimum > this.maximum;
			if (flag)
			{
				this.minimum = this.maximum;
			}
			this.SetValue(this.WrapValue(this.currentValue));
		}

		[SpecialName]
		public decimal GetMinimum()
		{
			return this.minimum;
		}

		[SpecialName]
		public void SetMinimum(decimal value)
		{
			// Mirrors SetMaximum: a minimum above the maximum raises the maximum to match before
			// the value is wrapped.
			this.minimum = value;
			bool flag = this.minimum > this.maximum;
			if (flag)
			{
				this.maximum = value;
			}
			this.SetValue(this.WrapValue(this.currentValue));
		}

		[SpecialName]
		public Padding GetPadding()
		{
			Padding result = this.Padding;
			return result;
		}

		[SpecialName]
		public void SetPadding(Padding value)
		{
			this.Padding = value;
		}

		[SpecialName]
		private bool IsAccelerating()
		{
			bool flag = this.steps != null;
			// The control counts as accelerating only when a step collection exists and
			// StartAcceleration has recorded a start time.
			return flag && this.accelerationStart != -1L;
		}

		[SpecialName]
		public bool GetThousandsSeparator()
		{
			return this.thousandsSeparator;
		}

		[SpecialName]
		public void SetThousandsSeparator(bool value)
		{
			this.thousandsSeparator = value;
			this.UpdateEditText();
		}

		[SpecialName]
		public decimal GetValue()
		{
			// Any text the user is still typing is parsed first, so the returned value reflects
			// it.
			bool userEdit = this.UserEdit;
			if (userEdit)
			{
				this.ValidateEditText();
			}
			return this.currentValue;
		}

		[SpecialName]
		public void SetValue(decimal value)
		{
			// Setting the same value does nothing: no event is raised and the text is not
			// refreshed.
			bool flag = value != this.currentValue;
			if (flag)
			{
				// During initialization out-of-range values are stored as given; EndInit wraps
				// them afterwards.
				bool flag2 = !this.initializing && (value < this.minimum || value > this.maximum);
				if (flag2)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.ajkr());
				}
				this.currentValue = value;
				// The event fires before the text is rewritten. pendingTextUpdate makes
				// UpdateEditText rewrite even an empty text box.
				this.OnValueChanged(EventArgs.Empty);
				this.pendingTextUpdate = true;
				this.UpdateEditText();
			}
		}

		private StepCollection steps;

		private int stepIndex = -1;

		private long accelerationStart = -1L;

		private decimal currentValue = DefaultValue;

		private bool pendingTextUpdate;

		private int decimalPlaces = 0;

		private static readonly decimal DefaultIncrement = decimal.One;

		private static readonly decimal DefaultMaximum = new decimal(100);

		private static readonly decimal DefaultMinimum = decimal.Zero;

		/// <summary>
		/// Never assigned, so the default value is zero.
		/// </summary>
		private static readonly decimal DefaultValue;

		private bool hexadecimal = false;

		private decimal increment = DefaultIncrement;

		private bool initializing = false;

		private decimal maximum = DefaultMaximum;

		private decimal minimum = DefaultMinimum;

		private bool thousandsSeparator = false;

		private EventHandler valueChanged;

		[SpecialName]
		public void AddValueChanged(EventHandler value)
		{
			this.valueChanged = (EventHandler)Delegate.Combine(this.valueChanged, value);
		}

		[SpecialName]
		public void RemoveValueChanged(EventHandler value)
		{
			this.valueChanged = (EventHandler)Delegate.Remove(this.valueChanged, value);
		}

		void ISupportInitialize.BeginInit()
		{
			this.initializing = true;
		}

		/// <summary>
		/// Wraps values below the minimum and values at or above the maximum back into range, using
		/// the span from the minimum to the maximum as the modulus. For example, with min 0 and max
		/// 100, −5 becomes 95 and 130 becomes 30. A maximum equal to the minimum makes % throw
		/// DivideByZeroException.
		/// </summary>
		private decimal WrapValue(decimal dvalue)
		{
			bool flag = dvalue < this.minimum;
			if (flag)
			{
				decimal d = Math.Abs(this.minimum - dvalue);
				dvalue = this.maximum - d % (this.maximum - this.minimum);
			}
			bool flag2 = dvalue >= this.maximum;
			if (flag2)
			{
				dvalue = this.minimum + (dvalue - this.maximum) % (this.maximum - this.minimum);
			}
			return dvalue;
		}

		public override string ToString()
		{
			string text = base.ToString();
			// Appends the minimum and maximum, formatted in the current culture, to the base
			// description.
			return text + ResourceStrings.ajkn() + this.GetMinimum().ToString(CultureInfo.CurrentCulture) + ResourceStrings.ajko() + this.GetMaximum().ToString(CultureInfo.CurrentCulture);
		}

		public override void UpButton()
		{
			// Acceleration is updated before the increment is read, so a step reached by this
			// press already applies to it.
			this.UpdateAcceleration();
			bool userEdit = this.UserEdit;
			if (userEdit)
			{
				this.ParseText();
			}
			decimal num = this.currentValue;
			try
			{
				num += this.GetIncrement();
				bool flag = num >= this.maximum;
				if (flag)
				{
					// A result at or past the maximum wraps from the minimum. With min 0, max 100
					// and increment 10, 95 goes to 105 and then to 5, and 90 goes to 100 and then
					// to 0.
					num = this.minimum + (num - this.maximum) % (this.maximum - this.minimum);
				}
			}
			catch (OverflowException)
			{
				// If decimal addition overflows, the value falls back to the minimum.
				num = this.minimum;
			}
			this.SetValue(num);
		}

		void ISupportInitialize.EndInit()
		{
			this.initializing = false;
			// Values stored while initializing are wrapped into range here, and the text is
			// refreshed now that updates are no longer suppressed.
			this.SetValue(this.WrapValue(this.currentValue));
			this.UpdateEditText();
		}

		private string FormatValue(decimal dvalue)
		{
			bool flag = this.GetHexadecimal();
			string result;
			if (flag)
			{
				// In hexadecimal mode the fractional part is truncated by the cast to long.
				long value = (long)dvalue;
				result = value.ToString(ResourceStrings.aiqw(), CultureInfo.InvariantCulture);
			}
			else
			{
				// The format string joins one of two resource prefixes, chosen by the
				// thousands-separator flag, with the decimal-place count.
				result = dvalue.ToString((this.GetThousandsSeparator() ? ResourceStrings.ahqz() : ResourceStrings.ajkm()) + this.GetDecimalPlaces().ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
			}
			return result;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Only the first arrow key-down starts the timer. Auto-repeated key-downs while
			// already accelerating do not restart it.
			bool flag = base.InterceptArrowKeys && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && !this.IsAccelerating();
			if (flag)
			{
				this.StartAcceleration();
			}
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			// Releasing an arrow key returns to the plain increment and clears the timer.
			bool flag = base.InterceptArrowKeys && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down);
			if (flag)
			{
				this.ResetAcceleration();
			}
			base.OnKeyUp(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			// Text left unparsed when focus moves away is parsed and reformatted.
			bool userEdit = this.UserEdit;
			if (userEdit)
			{
				this.UpdateEditText();
			}
		}

		protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
		{
			base.OnTextBoxKeyPress(source, e);
			NumberFormatInfo numberFormat = CultureInfo.CurrentCulture.NumberFormat;
			string numberDecimalSeparator = numberFormat.NumberDecimalSeparator;
			string numberGroupSeparator = numberFormat.NumberGroupSeparator;
			string negativeSign = numberFormat.NegativeSign;
			char keyChar = e.KeyChar;
			string text = keyChar.ToString();
			// Swallows every key except digits, the culture's decimal and group separators, its
			// negative sign, backspace, and a–f or A–F in hexadecimal mode. Keys pressed with Ctrl
			// or Alt held also pass through.
			bool flag = !char.IsDigit(e.KeyChar) && !text.Equals(numberDecimalSeparator) && !text.Equals(numberGroupSeparator) && !text.Equals(negativeSign) && e.KeyChar != '\b' && (!this.GetHexadecimal() || ((e.KeyChar < 'a' || e.KeyChar > 'f') && (e.KeyChar < 'A' || e.KeyChar > 'F'))) && (Control.ModifierKeys & (Keys.Control | Keys.Alt)) == Keys.None;
			if (flag)
			{
				e.Handled = true;
			}
		}

		protected virtual void OnValueChanged(EventArgs e)
		{
			bool flag = this.valueChanged != null;
			if (flag)
			{
				this.valueChanged(this, e);
			}
		}

		private static bool IsNullOrEmpty(string value)
		{
			return value == null || value.Length == 0;
		}

		protected void ParseText()
		{
			try
			{
				// Skips empty text and the one-character text that equals a resource string,
				// leaving the value unchanged.
				bool flag = !DecimalUpDown.IsNullOrEmpty(this.Text) && (this.Text.Length != 1 || !(this.Text == ResourceStrings.afem()));
				if (flag)
				{
					bool flag2 = this.GetHexadecimal();
					if (flag2)
					{
						// Hexadecimal text is parsed as a base-16 Int32 and then wrapped into
						// range like decimal input.
						this.SetValue(this.WrapValue(Convert.ToDecimal(Convert.ToInt32(this.Text, 16))));
					}
					else
					{
						this.SetValue(this.WrapValue(decimal.Parse(this.Text, CultureInfo.CurrentCulture)));
					}
				}
			}
			catch
			{
			}
			finally
			{
				// Parse failures are swallowed, so bad text leaves the value as it was. UserEdit
				// is cleared in every case so the same text is not parsed again.
				this.UserEdit = false;
			}
		}

		private void ResetIncrement()
		{
			this.SetIncrement(DefaultIncrement);
		}

		private void ResetMaximum()
		{
			this.SetMaximum(DefaultMaximum);
		}

		private void ResetMinimum()
		{
			this.SetMinimum(DefaultMinimum);
		}

		private void ResetValue()
		{
			this.SetValue(DefaultValue);
		}

		private void UpdateAcceleration()
		{
			// Advancing only happens while a later step exists, so the last step stays in effect
			// for as long as the key is held.
			bool flag = this.IsAccelerating() && this.stepIndex < this.steps.Count - 1;
			if (flag)
			{
				DateTime now = DateTime.Now;
				long ticks = now.Ticks;
				long num = ticks - this.accelerationStart;
				// Step durations are in seconds: 10,000,000 ticks make one second. If the next
				// step's duration is 2, then once more than 20,000,000 ticks have passed since the
				// last advance, the index moves on and the timer restarts.
				long num2 = 10000000L * (long)this.steps.GetStep(this.stepIndex + 1).GetDuration();
				bool flag2 = num > num2;
				if (flag2)
				{
					this.accelerationStart = ticks;
					this.stepIndex++;
				}
			}
		}

		private bool ShouldSerializeIncrement()
		{
			decimal num = this.GetIncrement();
			return !num.Equals(DefaultIncrement);
		}

		private bool ShouldSerializeMaximum()
		{
			decimal num = this.GetMaximum();
			return !num.Equals(DefaultMaximum);
		}

		private bool ShouldSerializeMinimum()
		{
			decimal num = this.GetMinimum();
			return !num.Equals(DefaultMinimum);
		}

		private bool ShouldSerializeValue()
		{
			// Reading the value through GetValue can parse pending user text as a side effect.
			decimal num = this.GetValue();
			return !num.Equals(DefaultValue);
		}

		private void StartAcceleration()
		{
			this.accelerationStart = DateTime.Now.Ticks;
		}

		private void ResetAcceleration()
		{
			this.stepIndex = -1;
			this.accelerationStart = -1L;
		}

		public DecimalUpDown()
		{
			this.increment = DecimalUpDown.DefaultIncrement;
			this.minimum = DecimalUpDown.DefaultMinimum;
			this.maximum = DecimalUpDown.DefaultMaximum;
			this.currentValue = DecimalUpDown.DefaultValue;
			this.Text = ResourceStrings.afev();
			this.ResetAcceleration();
		}

		public override void DownButton()
		{
			this.UpdateAcceleration();
			bool userEdit = this.UserEdit;
			if (userEdit)
			{
				this.ParseText();
			}
			decimal num = this.currentValue;
			try
			{
				num -= this.GetIncrement();
				bool flag = num < this.minimum;
				if (flag)
				{
					// Unlike UpButton, the wrap here subtracts the shortfall from the maximum
					// without a modulo. With min 0, max 100 and increment 10, a value of 5 becomes
					// −5 and then 95.
					num = this.maximum - Math.Abs(this.minimum - num);
				}
			}
			catch (OverflowException)
			{
				num = this.minimum;
			}
			this.SetValue(num);
		}

		protected override void UpdateEditText()
		{
			// No text is written while initializing; EndInit refreshes it afterwards.
			bool flag = !this.initializing;
			if (flag)
			{
				bool userEdit = this.UserEdit;
				if (userEdit)
				{
					this.ParseText();
				}
				// Without a pending update, an empty box, or one holding only the resource
				// character, is left as it is. Other text is reformatted from the stored value.
				bool flag2 = this.pendingTextUpdate || (!DecimalUpDown.IsNullOrEmpty(this.Text) && (this.Text.Length != 1 || !(this.Text == ResourceStrings.afem())));
				if (flag2)
				{
					this.pendingTextUpdate = false;
					// Marks the coming text change as programmatic, so the base class does not
					// flag it as a user edit.
					base.ChangingText = true;
					this.Text = this.FormatValue(this.currentValue);
				}
			}
		}

		protected override void ValidateEditText()
		{
			// Parses the typed text into the value, then writes it back in the control's format.
			this.ParseText();
			this.UpdateEditText();
		}

		[DefaultMember("Item")]
		public class StepCollection : CollectionBase
		{
			/// <summary>
			/// Keeps steps ordered by ascending duration. Each new step goes after all steps of
			/// equal or lower duration, so with durations [1, 3], inserting another 3 lands at
			/// index 2 and ties keep insertion order.
			/// </summary>
			public void InsertSorted(Step step)
			{
				bool flag = step == null;
				if (flag)
				{
					throw new ArgumentNullException(ResourceStrings.aokf());
				}
				int i = 0;
				while (i < base.List.Count && step.GetDuration() >= ((Step)base.List[i]).GetDuration())
				{
					i++;
				}
				base.List.Insert(i, step);
			}

			public void AddRange(params Step[] items)
			{
				bool flag = items == null;
				if (flag)
				{
					throw new ArgumentNullException(ResourceStrings.aokg());
				}
				// Every item is checked before any is inserted, so a null anywhere leaves the
				// collection unchanged.
				for (int i = 0; i < items.Length; i++)
				{
					bool flag2 = items[i] == null;
					if (flag2)
					{
						throw new ArgumentNullException(ResourceStrings.aokh());
					}
				}
				foreach (Step step in items)
				{
					this.InsertSorted(step);
				}
			}

			public bool Contains(Step step)
			{
				bool result = base.List.Contains(step);
				return result;
			}

			public void CopyTo(Step[] array, int index)
			{
				base.List.CopyTo(array, index);
			}

			public void Remove(Step step)
			{
				base.List.Remove(step);
			}

			[SpecialName]
			public bool IsFixedSize()
			{
				return false;
			}

			[SpecialName]
			public Step GetStep(int index)
			{
				return (Step)base.List[index];
			}
		}

		/// <summary>
		/// One acceleration stage. Duration is the number of seconds UpdateAcceleration waits
		/// before moving to this step, and value is the increment used once it is active. Both are
		/// rejected when negative.
		/// </summary>
		public class Step
		{
			public Step(int incrementAccelerationInterval, decimal incrementAmount)
			{
				bool flag = incrementAccelerationInterval < 0;
				if (flag)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.ajwh(), incrementAccelerationInterval, ResourceStrings.aoki());
				}
				bool flag2 = incrementAmount < decimal.Zero;
				if (flag2)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.aokj(), incrementAmount, ResourceStrings.aoki());
				}
				this.duration = incrementAccelerationInterval;
				this.value = incrementAmount;
			}

			[SpecialName]
			public decimal GetValue()
			{
				return this.value;
			}

			[SpecialName]
			public void SetValue(decimal value)
			{
				bool flag = value < decimal.Zero;
				if (flag)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.aokj(), value, ResourceStrings.aoki());
				}
				this.value = value;
			}

			[SpecialName]
			public int GetDuration()
			{
				return this.duration;
			}

			[SpecialName]
			public void SetDuration(int value)
			{
				bool flag = value < 0;
				if (flag)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.ajwh(), value, ResourceStrings.aoki());
				}
				this.duration = value;
			}

			private decimal value;

			private int duration;
		}
	}
}
