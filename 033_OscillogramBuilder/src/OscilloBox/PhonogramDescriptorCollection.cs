using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace OscillogramBuilder.OscilloBox
{
	/// <summary>
	/// Класс описывающий группу фонограмм, отображающихся в одном столбце.
	/// </summary>
	public class PhonogramDescriptorCollection
	{
		/// <summary>
		/// Массив для описания фонограмм.
		/// </summary>
		public readonly PhonogramContext[] Phonograms;
		/// <summary>
		/// Текст, показываемый в метке сигнала (обычно - это имя владельца дорожки).
		/// </summary>
		public readonly string SignalLabel;
		/// <summary>
		/// Внутренняя реализаиця метки дорожки.
		/// </summary>
		internal readonly Control LabelControl = null;

		/// <summary>
		/// Measured text width plus 40 pixels of room; 0 when there is no label. Creates a Graphics
		/// each call, so it is not cheap to read repeatedly.
		/// </summary>
		public int LabelControlWidth
		{
			get
			{
				if (SignalLabel == null)
				{
					return 0;
				}
				return (int)LabelControl.CreateGraphics().MeasureString(SignalLabel, LabelControl.Font).Width + 40;
			}
		}

		/// <summary>
		/// Используется, если LabelControl - это CheckBox, чтобы определить, отображать ли группу фонограмм.
		/// </summary>
		public Boolean Checked
		{
			// A group without a label, or with a plain Label, always counts as shown.
			get
			{
				if (LabelControl == null)
				{
					return true;
				}
				if (LabelControl is CheckBox)
				{
					return ((CheckBox)LabelControl).Checked;
				}
				return true;
			}
		}

		/// <summary>
		/// Событие срабатывает, когда меняется значение свойства Checked.
		/// </summary>
		public event EventHandler CheckedChanged
		{
			// Subscribing has no effect unless the label is a CheckBox, so handlers on a
			// Label-based group are silently dropped.
			add
			{
				if (LabelControl != null && LabelControl is CheckBox)
				{
					((CheckBox)LabelControl).CheckedChanged += value;
				}
			}
			remove
			{
				if (LabelControl != null && LabelControl is CheckBox)
				{
					((CheckBox)LabelControl).CheckedChanged -= value;
				}
			}
		}

		public readonly Color BackgroundColor;
		public readonly double VertScale;

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="_phonograms"></param>
		/// <param name="_backgroundColor"></param>
		/// <param name="_signalLabel"></param>
		/// <param name="_checkBox"></param>
		/// <param name="_vertScale"></param>
		public PhonogramDescriptorCollection(PhonogramDescriptor[] _phonograms, Color _backgroundColor, String _signalLabel, double _vertScale, Boolean _checkBox = true)
		{
			VertScale = _vertScale;
			SignalLabel = _signalLabel;
			if (SignalLabel != null)
			{
				// Both controls are built so their sizes match; only the one chosen by _checkBox
				// is kept.
				CheckBox chb = new CheckBox();
				Label lbl = new Label();
				LabelControl = _checkBox ? (Control)chb : lbl;

				// Fully transparent background so the label blends with the view behind it.
				chb.BackColor = Color.FromArgb(0, 0, 0, 0);
				chb.Text = SignalLabel;
				chb.Checked = true;
				// LabelControlWidth already reads LabelControl, so it must be assigned before this
				// line. E.g. text 60 px wide gives 60 + 40 - 15 = 85.
				chb.Width = LabelControlWidth - 15;

				lbl.BackColor = Color.FromArgb(0, 0, 0, 0);
				lbl.Text = SignalLabel;
				lbl.Width = LabelControlWidth - 15;
				lbl.TextAlign = ContentAlignment.MiddleLeft;
				// Label takes the checkbox height so both variants occupy the same row height.
				lbl.Height = chb.Height;
			}
			else
			{
				LabelControl = null;
			}
			BackgroundColor = _backgroundColor;
			// Each descriptor gets its own context with no signal yet; signals are attached later
			// through SetSignal/SetSignalSafe.
			Phonograms = new PhonogramContext[_phonograms.Length];
			for (int i = 0; i < Phonograms.Length; i++)
			{
				Phonograms[i] = new PhonogramContext(_phonograms[i]);
			}
		}
		/// <summary>
		/// Извлечение из группы всех фонограмм в одномерный массив.
		/// </summary>
		/// <param name="_phonoGroups"></param>
		/// <returns></returns>
		public static PhonogramContext[] GetAllPhonograms(PhonogramDescriptorCollection[] _phonoGroups)
		{
			// Flattens groups in order, so indices run through group 0 first, then group 1, and so
			// on.
			ArrayList list = new ArrayList();
			foreach (var rec in _phonoGroups)
			{
				list.AddRange(rec.Phonograms);
			}
			return (PhonogramContext[])list.ToArray(typeof(PhonogramContext));
		}


		/// <summary>
		/// Matches by reference, not by value. Returns (group index, phonogram index) in X and Y,
		/// or (-1, -1) when not found.
		/// </summary>
		public static Point FindPhonogramIndex(PhonogramDescriptorCollection[] _phonoGroups, PhonogramDescriptor _phonoToSearch)
		{
			for (int grInd = 0; grInd < _phonoGroups.Length; grInd++)
			{
				PhonogramDescriptorCollection grp = _phonoGroups[grInd];
				for (int phInd = 0; phInd < grp.Phonograms.Length; phInd++)
				{
					if (grp.Phonograms[phInd].PhonoDescriptor == _phonoToSearch)
					{
						return new Point(grInd, phInd);
					}
				}
			}
			return new Point(-1, -1);
		}
	}
}
