/*
 * Two more property-grid file editors, for segmentation files and syllable model files, each
 * setting the dialog title and filter.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace RALMEFEN.SpeechRecognition
{
	// ================================ ФАЙЛ СЕГМЕНТАЦИИ =============================
	class SegFileEditor : FileNameEditor
	{
		protected override void InitializeDialog(OpenFileDialog ofd)
		{
			ofd.Title = "Выбрать файл сегментации для декодера.";
			// Turning off the existence check lets the user name a segmentation file that does not
			// yet exist.
			ofd.CheckFileExists = false;
			ofd.Filter  = "Seg files (*.seg)|*.seg|All files (*.*)|*.*";
		}
	}

	// ================================ ФАЙЛ СЛОГОВОЙ МОДЕЛИ =============================
	class SyllablesFileEditor : FileNameEditor
	{
		protected override void InitializeDialog(OpenFileDialog ofd)
		{
			ofd.Title = "Выбрать файл со слоговой моделью.";
			ofd.Filter  = "Syllables files (*.inp)|*.inp|All files (*.*)|*.*";
		}
	}
}
