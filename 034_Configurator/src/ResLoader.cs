using System;

namespace Configurator
{
	/// <summary>
	/// Строки редакторов конфигуратора: берутся из NetUIResources (ключ возвращается, если строки нет)
	/// </summary>
	public class ResLoader : NetUIResources.ResStringLoader
	{
	}
}
