using System;

using System.Drawing.Design;

using System.Windows.Forms.Design;

using System.ComponentModel;



namespace PropertyGridUtils

{

	/// <summary>

	/// Summary description for SbVoltageEditor.

	/// </summary>

	//

	// Входное напряжение

	//

	// .NET Framework предоставляет для этого поведения так называемый UITypeEditor. 

	// Он вызывается из редактора свойств как минимум в трёх обстоятельствах: для инициализации возвращаемого методом GetEditStyle значения, 

	// для отображения элемента редактирования и для записи нового значения из элемента редактирования. Поведение редактора выбирается через значение, 

	// возвращаемое методом GetEditStyle, и определяет как раз то, будет ли редактор обрабатывать Click, DoubleClick, Key, или к нему вообще не будет доступа.



	// Возвращаемые методом GetEditStyle UITypeEditorEditStyle значения: 



	// DropDown - нэйтовый элемент управления (делает доступным одиночный щелчок и нажатие клавиши); 

	// Modal - отображает для редактирования диалоговое окно (делает доступными одиночный и двойной щелчки, а также нажатие клавиши) 

	// None - не предоставляет никакого интерфейса для редактирования.

	public class SbVoltageEditor : UITypeEditor

	{

		/// <summary>
		/// Created on the first edit and reused afterwards.
		/// </summary>
		private UCVoltageSimple ui;



		public SbVoltageEditor()

		{

		}



		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)

		{

			if ((context != null) && (context.Instance != null))

			{

				// Drop-down only while an instance is being edited; otherwise the base style
				// applies.
				return UITypeEditorEditStyle.DropDown;

			}



			return base.GetEditStyle(context);

		}



		public override object EditValue(ITypeDescriptorContext context, IServiceProvider sp, object value)

		{

			IWindowsFormsEditorService svc = (IWindowsFormsEditorService)sp.GetService(

				typeof(IWindowsFormsEditorService));



			// Without the editor service nothing can be shown, so the value comes back untouched.
			if (svc == null)

			{

				return value;

			}



			if (ui == null)

			{

				ui = new UCVoltageSimple();

			}

			// The control is kept between edits and is given the current value each time. value
			// must be a MyVoltage or null.
			ui.Voltage = (MyVoltage)value;



			// Blocks until the drop-down closes.
			svc.DropDownControl(ui);

			// The drop-down is only a readout, so the property value never changes here.
			return value;

		}

	}





	

}
