using System;

namespace Configurator
{
	///<summary>
	/// Действие над сервисом, при котором нужна задержка (атрибут action у serviceNeedDelay)
	///</summary>
	public enum ServiceAction
	{
		Stop,		//остановка
		Start		//запуск
	}
}
