namespace OscillogramBuilder
{

  //Сигнатура делегата для чтения данных
  internal delegate bool AsyncReaderDlg(RoundBuffer roundBuff, IPcmDataProvider _data, short[] tmpBuff, ref int posPerChan);  

  //Делегат для корректной инициализации раундбуфера
  internal delegate void InitDlg();
}
