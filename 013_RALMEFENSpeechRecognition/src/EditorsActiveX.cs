/*
 * Three property-grid file editors, each overriding InitializeDialog to set the open dialog's
 * title and filter before it is shown: acoustic model files, language model files and user
 * transcription files. Each filter ends with an All files choice.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace RALMEFEN.SpeechRecognition
{
	// ================================ ФАЙЛ АКУСТИЧЕСКИХ МОДЕЛЕЙ =============================
	class PhSetFileEditor : FileNameEditor
	{
		protected override void InitializeDialog(OpenFileDialog ofd)
		{
			ofd.Title = "Выбрать файл акустических моделей для декодера.";
			ofd.Filter  = "PhSet files (*.amf)|*.amf|All files (*.*)|*.*";
		}
	}
	// ================================ ФАЙЛ ЯЗЫКОВЫХ МОДЕЛЕЙ =============================
	class LangModFileEditor : FileNameEditor
	{
		protected override void InitializeDialog(OpenFileDialog ofd)
		{
			ofd.Title = "Выбрать файл языковых моделей для декодера.";
			// The first filter pairs two extensions in one entry, so .vlm and .clm files show
			// together.
			ofd.Filter  = "Language models files (*.vlm;*.clm)|*.vlm; *.clm|All files (*.*)|*.*";
		}
	}
	// ================================ ФАЙЛ ТРАНСКРИПЦИЙ ПОЛЬЗОВАТЕЛЯ =============================
	class UserDictFileEditor : FileNameEditor
	{
		protected override void InitializeDialog(OpenFileDialog ofd)
		{
			ofd.Title = "Выбрать файл транскрипций пользователя.";
			ofd.Filter  = "Text files (*.txt)|*.txt|Vocab files (*.vcb)|*.vcb|All files (*.*)|*.*";
		}
	}
}
