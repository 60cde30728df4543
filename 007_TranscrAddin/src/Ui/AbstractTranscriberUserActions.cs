using System;
using TranscrAddin.Logic;

namespace TranscrAddin.Ui
{
    /// <summary>
    /// Списак на събитията (действията предприети от механизмите за управление на транскрибирането)
    /// </summary>
    public abstract class AbstractTranscriberUserActions : ITranscriberUserActions
    {
        /// <summary>Команда Пусни</summary>
        public event EventHandler Play;
        /// <summary>Команда Пауза</summary>
        public event EventHandler Pause;
        /// <summary>Команда Спри</summary>
        public event EventHandler StopPlay;
        /// <summary>Команда Отвори аудиофайл</summary>
        public event EventHandler OpenSoundFile;

        /// <summary>Команда "Отиди на позиция в текста"</summary>
        public event EventHandler<PositionEventArgs> GotoText;
        /// <summary>Команда "Превърти назад"</summary>
        public event EventHandler RewindBack;
        /// <summary>Команда "Превърти напред"</summary>
        public event EventHandler RewindForward;
        /// <summary>Команда "Едно превъртане назад"</summary>
        public event EventHandler RewindStepBack;
        /// <summary>Команда "Едно превъртане напред"</summary>
        public event EventHandler RewindStepForward;
        /// <summary>Команда "Увеличи скоростта на възпроизвеждане"</summary>
        public event EventHandler Accelerate;
        /// <summary>Команда Намали скоростта на възпроизвеждане</summary>
        public event EventHandler Deaccelerate;
        /// <summary>Команда "Озвучи откъс от ляво на маркера"</summary>
        public event EventHandler PlayFromLeftBookmark;
        /// <summary>Команда "Озвучи откъс от дясно на маркера"</summary>
        public event EventHandler PlayFromRightBookmark;

        /// <summary>Команда "Запиши нов текст"</summary>
        public event EventHandler<EventArgs> StartRecording;
        /// <summary>Команда Стоп</summary>
        public event EventHandler StopRecording;

        /// <summary>Команда "За програмата"</summary>
        public event EventHandler AboutProgram;
        /// <summary>Команда "Помощ"</summary>
        public event EventHandler Help;
        /// <summary>Команда "Настройки"</summary>
        public event EventHandler ShowTranscriberOptions;
        /// <summary>Команда "Скрий/покажи панела за управление"</summary>
        public event EventHandler ChangePlayerVisibility;
        /// <summary>Команда "Скрий/покажи панела с маркери за синхронизация"</summary>
        public event EventHandler ChangeMarksVisibility;

        /// <summary>Команда "Превключи режим разпознаване/редактиране"</summary>
        public event EventHandler<StateEventArgs> SetRingMode;
        /// <summary>Команда "Превключи режим транскрибиране/работа с шаблон"</summary>
        public event EventHandler<StateEventArgs> SetReadonlyMode;
        /// <summary>Команда за разпознаване</summary>
        public event EventHandler Recognize;
        /// <summary>Команда за прекратяване на разпознаването</summary>
        public event EventHandler CancelRecognize;
        /// <summary>Команда за повторно диктуване</summary>
        public event EventHandler Respeaking;
        /// <summary>Команда Покажи диалога за запис</summary>
        public event EventHandler ShowRecordDialog;

        /// <summary>Вдигане на събитието Пусни</summary>
        protected void raise_OnPlay()
        {
            // Invoking an event that has no subscribers throws NullReferenceException, so every
            // raiser checks for null first and then does nothing. Handlers run synchronously on
            // the caller's thread, in subscription order. An exception thrown by a handler reaches
            // the subclass method that raised the event, and any later handlers are skipped. The
            // sender is always this instance, and each call gets a new EventArgs.
            if (Play != null)
                Play(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Пауза</summary>
        protected void raise_OnPause()
        {
            if (Pause != null)
                Pause(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Спри</summary>
        protected void raise_OnStop()
        {
            if (StopPlay != null)
                StopPlay(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Отвори файл</summary>
        protected void raise_OnOpenFile()
        {
            if (OpenSoundFile != null)
                OpenSoundFile(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Отиди на позиция в текста</summary>
        protected void raise_OnGotoText(int position)
        {
            // The text position is passed on without a range check. Negative values or values past
            // the end of the text reach the handlers as given.
            if (GotoText != null)
                GotoText(this, new PositionEventArgs(position));
        }

        /// <summary>Вдигане на събитието Превърти назад</summary>
        protected void raise_OnRewindBack()
        {
            if (RewindBack != null)
                RewindBack(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Превърти напред</summary>
        protected void raise_OnRewindForward()
        {
            if (RewindForward != null)
                RewindForward(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Едно придвижване назад</summary>
        protected void raise_OnRewindStepBack()
        {
            // The step rewinds are separate events from the continuous RewindBack and
            // RewindForward. Handlers can therefore treat a single step differently from a held
            // rewind.
            if (RewindStepBack != null)
                RewindStepBack(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Едно придвижване напред</summary>
        protected void raise_OnRewindStepForward()
        {
            if (RewindStepForward != null)
                RewindStepForward(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Увеличи скорост на възпроизвеждане</summary>
        protected void raise_OnAccelerate()
        {
            if (Accelerate != null)
                Accelerate(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Намали скорост на възпроизвеждане</summary>
        protected void raise_OnDeaccelerate()
        {
            // Accelerate and Deaccelerate only ask for a speed change. The step size and the
            // limits on playback speed are left to the handlers.
            if (Deaccelerate != null)
                Deaccelerate(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Възпроизвеждане от ляв маркер</summary>
        protected void raise_OnPlayFromLeftBookmark()
        {
            // The left and right bookmark commands are separate events, not one event with a
            // direction argument. A handler has to subscribe to both to cover either side.
            if (PlayFromLeftBookmark != null)
                PlayFromLeftBookmark(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Възпроизвеждане от десен маркер</summary>
        protected void raise_OnPlayFromRightBookmark()
        {
            if (PlayFromRightBookmark != null)
                PlayFromRightBookmark(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Започни запис</summary>
        protected void raise_OnStartRecording()
        {
            // StartRecording is declared as EventHandler<EventArgs>, which has the same signature
            // as EventHandler. Subscribers of either delegate type can attach to it, and it gets a
            // plain EventArgs like the other commands.
            if (StartRecording != null)
                StartRecording(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Спри записа</summary>
        protected void raise_OnStopRecording()
        {
            if (StopRecording != null)
                StopRecording(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието За програмата</summary>
        protected void raise_OnAboutProgram()
        {
            if (AboutProgram != null)
                AboutProgram(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Покажи помощ</summary>
        protected void raise_OnHelp()
        {
            if (Help != null)
                Help(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието покажи настройки</summary>
        protected void raise_OnShowTranscriberOptions()
        {
            if (ShowTranscriberOptions != null)
                ShowTranscriberOptions(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Покажи/скрий компонентата Плейър</summary>
        protected virtual void raise_OnShowPlayer()
        {
            // This raiser is virtual so that subclasses can add their own work around raising the
            // event. The event carries no target state, so the handler must work out whether to
            // show or hide the player panel.
            if (ChangePlayerVisibility != null)
                ChangePlayerVisibility(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Покажи/скрий компонентата Маркъри</summary>
        protected virtual void raise_OnShowMarks()
        {
            // This raiser is virtual, and like the player toggle it sends no state. The handler
            // decides whether the markers panel is shown or hidden.
            if (ChangeMarksVisibility != null)
                ChangeMarksVisibility(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Превключи режимите Редактиране/Разпознаване</summary>
        protected void raise_OnRingMode(bool state)
        {
            // The requested recognition/editing mode travels in StateEventArgs. RingModeChange is
            // a different event: it only reports that the button ring mode has changed, and it
            // carries no state.
            if (SetRingMode != null)
                SetRingMode(this, new StateEventArgs(state));
        }


        /// <summary>Вдигане на събитието Укажи, че режима на натискане на бутоните е сменен</summary>
        protected void raise_OnRingModeChange()
        {
            // This event is a notification after the change and does not ask for one. Handlers get
            // an empty EventArgs and must read the current mode from their own state.
            if (RingModeChange != null)
            {
                RingModeChange(this, new EventArgs());
            }
        }

        /// <summary>Вдигане на събитието Превключи режимите транскрибиране / работа с шаблон</summary>
        protected void raise_OnReadonlyMode(bool isReadonly)
        {
            // The flag is passed on unchanged. Handlers decide what true and false mean for
            // switching between transcription and template work.
            if (SetReadonlyMode != null)
                SetReadonlyMode(this, new StateEventArgs(isReadonly));
        }

        /// <summary>Вдигане на събитието Разпознаване</summary>
        protected void raise_OnRecognize()
        {
            // Recognize and CancelRecognize are separate events. Nothing here tracks whether a
            // recognition is actually running, so a cancel can be raised even when none has
            // started.
            if (Recognize != null)
                Recognize(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Прекрати разпознаването</summary>
        protected void raise_OnCancelRecognize()
        {
            if (CancelRecognize != null)
                CancelRecognize(this, new EventArgs());
        }

        /// <summary>Вдигане на събитието Повторно диктуване</summary>
        protected void raise_OnRespeaking()
        {
            if (Respeaking != null)
                Respeaking(this, new EventArgs());
        }

        protected void raise_OnCancelRespeaking()
        {
        }

        /// <summary>Вдигане на събитието Покажи диалога за запис</summary>
        protected void raise_OnShowRecordDialog()
        {
            if (ShowRecordDialog != null)
                ShowRecordDialog(this, new EventArgs());
        }



        /// <summary>Вдигане на събитието Позицията трябва да се установи от събитието</summary>
        /// <param name="position">Позиция</param>
        protected void raise_OnSetPlayerPosFromEdit(int position)
        {
            // The position comes from the editor and is passed on unchecked. Handlers must map it
            // onto the player timeline and handle values that fall outside it.
            if (SetPlayerPosFromEdit != null)
                SetPlayerPosFromEdit(this, new PositionEventArgs(position));
        }

        /// <summary>Вдигане на събитието указва дали шаблонът в редактирания файл е запазен</summary>
        /// <param name="saved">Шаблонът в редактирания файл е запазен</param>
        protected void raise_OnSetTemplateSaved(bool saved)
        {
            // The saved flag is forwarded as given. Raising the event again with the same value is
            // not filtered out, so handlers may see repeated notifications.
            if (SetTemplateSaved != null)
            {
                SetTemplateSaved(this, new StateEventArgs(saved));
            }
        }

        /// <summary>Вдигане на събитието Прикачи шаблон</summary>
        protected void raise_OnAttachTemplate()
        {
            // This is the only raiser that reports a missing subscriber. It writes an Info entry
            // through TranscriberLogic.Logger, so a template attach that nobody handles shows up
            // in the log. Every other raiser ignores that case silently.
            if( AttachTemplate != null )
                AttachTemplate( this, new EventArgs() );
            else
                TranscriberLogic.Logger.Info("AttachTemplate == null");
        }

        /// <summary>Вдигане на събитието Откачи шаблон</summary>
        protected void raise_OnDetachTemplate()
        {
            if( DetachTemplate != null )
                DetachTemplate( this, new EventArgs() );
        }

        /// <summary>
        /// Команда Установи позицията на плейъра от редактора
        /// </summary>
        public event EventHandler<PositionEventArgs> SetPlayerPosFromEdit;
        /// <summary>
        /// Събитие, указващо дали шаблонът е запазен
        /// </summary>
        public event EventHandler<StateEventArgs> SetTemplateSaved;
        /// <summary>
        /// Команда - зарежда шаблон в транскрибиращия модул
        /// </summary>
        public event EventHandler AttachTemplate;
        /// <summary>
        /// Команда - разкача шаблон от транскрибиращия модул
        /// </summary>
        public event EventHandler DetachTemplate;
        /// <summary>
        /// СЪБИТИЕ ше се пуска когато се сменя РИНГ режима с навигационите, плейъра бутони
        /// </summary>
        public event EventHandler RingModeChange;
    }
}
