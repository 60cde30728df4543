using System;
using System.Collections.Generic;
using System.Linq;

namespace PlayerViewModel.Moduls.FFMpegFilterBuilder
{
    // Класс для построения строкового значения фильтра для ffmpeg
    //
    //  
    // Принцип построения строки фильтра
    //      пример: [каналы 5.1] и [параметр BoolFilter2]
    //
    // <1> Common Filter1 -> <2> SplitChanels -> <3> ChannelsFilter -> <4> JoinChannels -> <5> CommonFilter2
    //
    //  <1> AgcLevel=300, FreqRange=20-20000 стерео
    //  [infilename]
    //  AgrLevel=300,FreqRange=20-20000
    //  [outfile]
    //
    //  <2> 
    //  [infile] channelsplit [FL][FR][FC][LFE][BL][BR]
    //  [FL] [FR] [FC] [LFE] [BL] [BR]
    //
    //  <3> 
    //  [FL] параметр2=1 [FLparam2] 
    //  [FR] параметр2=1 [FRparam2]
    //  [FC] параметр2=1 [FCparam2]
    //  [LFE] параметр2=1 [LFEparam2]
    //  [BL] параметр2=1 [BLparam2]
    //  [BR] параметр2=1 [BRparam2]
    //  
    //  <4>
    //  [FLparam2] [FRparam2] [FCparam2] [LFEparam2] [BLparam2] [BRparam2]
    //  [FLparam2] [FRparam2] [FCparam2] [LFEparam2] [BLparam2] [BRparam2] join=inputs=6:map=0.0-FL|1.0-FR|2.0-FC|3.0-LFE|4.0-BL|5.0-BR
    //
    //  <5>
    //  [infile]
    //  [FL] [FR] [FC] [LFE] [BL] [BR] join=inputs=6:map=0.0-FL|1.0-FR|2.0-FC|3.0-LFE|4.0-BL|5.0-BR, AgcLevel=300, FreqRange=20-20000
    //  [outfile]
    //
    //  итого:
    //  CommonFilter1, channelsplit [FL][FR][FC][LFE][BL][BR], [FL]параметр2=1[FLparam2], [FR]параметр2=1[FRparam2], [FC]параметр2=1[FCparam2], [LFE]параметр2=1[LFEparam2], [BL]параметр2=1[BLparam2], [BR]параметр2=1[BRparam2],  [FLparam2] [FRparam2] [FCparam2] [LFEparam2] [BLparam2] [BRparam2] join=inputs=6:map=0.0-FL|1.0-FR|2.0-FC|3.0-LFE|4.0-BL|5.0-BR, CommonFilter2

    public class FfmpegFilterBuilder
    {
        #region Private fileds
        /// <summary>
        /// Rebuilt by SplitChannels on every GetFilter call; it is null until the first call.
        /// </summary>
        private List<ChannelFilterData> _channelsFilterData; // фильтры каналов 
        private int _channelsCount; //количество каналов 

        /// <summary>
        /// Maps a channel count to the pad names used for channelsplit and join. The order must
        /// match the map indices that join builds.
        /// </summary>
        private readonly IDictionary<int, string[]> _fullChannelsAbbreviations = new Dictionary<int, string[]>();

        private string _splitString = string.Empty;
        private string _commonFiltersString = string.Empty;
        private string _joinString = string.Empty;

        private readonly IList<IBoolFilterCreator> _boolFilters = new List<IBoolFilterCreator>(); // фильтры каналов для просмотра (доступные)
        private readonly IList<ICommonFilterCreator> _commonFilters = new List<ICommonFilterCreator>(); // общие фильтры для просмотра (доступные) 

        private readonly IDictionary<string, string> _commonFilterKeysValue = new Dictionary<string, string>(); // выбранные общие фильтры (ключ-фильт, параметры фильтра (строка)) string.Empty(параметров нет - текущий Key=Value)
        private readonly IList<string> _channelFiltersKeys = new List<string>(); // список открытых фильтров СПИСОК КЛЮЧЕЙ (так, НЕ СТРОКА)

        #endregion

        #region Constructors
        /// <summary>
        /// Создание экземпляра ff построителя фильтров. Общие и канальные фильтры должны быть добавлены 
        /// до установки параметров фильтров
        /// </summary>            
        public FfmpegFilterBuilder()
        {
            // Mono has a single unnamed channel, so no split or join is emitted for it.
            _fullChannelsAbbreviations.Add(1, new[] { string.Empty });

            _fullChannelsAbbreviations.Add(2, new[] { "FL", "FR" });

            _fullChannelsAbbreviations.Add(3, new[] { "FL", "FR", "LFE" });

            _fullChannelsAbbreviations.Add(6, new[] { "FL", "FR", "FC", "LFE", "BL", "BR" });

            _fullChannelsAbbreviations.Add(8, new[] { "FL", "FR", "FC", "LFE", "BL", "BR", "SL", "SR" });
        }
        #endregion

        #region public members
        /// <summary>
        /// Добавляет общий фильтр в список доступных фильтров. Текущий установленный фильтр не изменится.
        /// </summary>
        /// <param name="commonFilterCreator">Фильтр для добавления</param>
        public void AddCommonFilter(ICommonFilterCreator commonFilterCreator)
        {
            // Keys are unique: a second creator with the same key is ignored, and the first one is
            // kept.
            if (_commonFilters.FirstOrDefault(f => f.Key == commonFilterCreator.Key) == null)
                _commonFilters.Add(commonFilterCreator);
        }

        /// <summary>
        /// Добавляет канальный фильтр в список доступных фильтров. Текущий установленный фильтр не изменится.
        /// </summary>
        /// <param name="boolFilterCreator">Фильтр для добавления</param>
        public void AddChannelFilter(IBoolFilterCreator boolFilterCreator)
        {
            if (_boolFilters.FirstOrDefault(f => f.Key == boolFilterCreator.Key) == null)
                _boolFilters.Add(boolFilterCreator);
        }

        /// <summary>
        /// Устанавливает фильтр по ключу. Ключ должен быть добавлен в доступные фильтры через AddCommonFilter.
        /// Если фильтр уже был добавлен, то устанавливает фильтр.
        /// </summary>
        /// <param name="filterKey">Ключ фильтра</param>
        /// <param name="value">Значение фильтра. (Может быть string.Empty)</param>
        public void AddCommonFilterParameter(string filterKey, string value)
        {
            // A key may be set before its creator is added. Until then ApplyCommonFilter skips it.
            if (!_commonFilterKeysValue.ContainsKey(filterKey))
                _commonFilterKeysValue.Add(filterKey, string.Empty);

            _commonFilterKeysValue[filterKey] = value;
        }

        /// <summary>
        /// Добавляет параметр канального фильтра по ключу. Ключ должен быть добавлен в доступные фильтры через AddChannelFilter. 
        /// Если фильтр уже был добавлен, то устанавливает фильтр.
        /// </summary>
        /// <param name="filterKey">Ключ фильтра</param>
        public void AddChannelFilterParameter(string filterKey)
        {
            // The order of keys here does not set the chain order. ApplyChannelsFilter follows the
            // order of _boolFilters.
            if (!_channelFiltersKeys.Contains(filterKey))
                _channelFiltersKeys.Add(filterKey);
        }

        /// <summary>
        /// Удаляет параметр канального фильтра по ключу.
        /// </summary>
        /// <param name="filterKey">Ключ фильтра</param>
        public void RemoveChannelFilterParameter(string filterKey)
        {
            if (_channelFiltersKeys.Contains(filterKey))
                _channelFiltersKeys.Remove(filterKey);
        }

        /// <summary>
        /// Возвращает стоку установленных фильтров для заданного количества каналов.
        /// </summary>
        /// <param name="channelsCount">Количество каналов. (Поддерживаемые каналы: {1,2,3,6,8})</param>
        /// <returns>Строка фильтров</returns>
        public string GetFilter(int channelsCount)
        {
            //  поддерживаемые каналы
            if (!(channelsCount == 1
                || channelsCount == 2
                || channelsCount == 3
                || channelsCount == 6
                || channelsCount == 8))
                return string.Empty;

            // Any other count returns an empty string and leaves the previous state untouched.
            _channelsCount = channelsCount;

            // The order matters: SplitChannels creates _channelsFilterData, which
            // ApplyChannelsFilter fills and JoinChannels then reads the final pad names from.
            ApplyCommonFilter();
            SplitChannels();
            ApplyChannelsFilter();
            JoinChannels();

            // постоянный + раздепитель
            var result = _commonFiltersString;
            // Common filters come before the split, so they act on the whole multichannel stream.
            if (!string.IsNullOrEmpty(_commonFiltersString) && !string.IsNullOrEmpty(_splitString))
                result += ", " + _splitString;
            else if (string.IsNullOrEmpty(_commonFiltersString) && !string.IsNullOrEmpty(_splitString))
                result += _splitString;

            // для каналов  
            foreach (var channelFilterData in _channelsFilterData)
            {
                // The empty check stops a leading comma when there are no common filters and no
                // split, as with mono.
                if (!string.IsNullOrEmpty(result))
                    result += ",";
                result += channelFilterData.FilterString;
            }

            // объдинитель
            if (!string.IsNullOrEmpty(_joinString))
                result += ", " + _joinString;

            return result;
        }
        #endregion

        #region private members
        /// <summary>
        /// When no channel filter is selected, the list stays empty, and GetFilter outputs only the
        /// common filters.
        /// </summary>
        private void SplitChannels()
        {
            _splitString = string.Empty;
            _channelsFilterData = new List<ChannelFilterData>();
            if (_channelFiltersKeys.Count == 0)
                return;

            if (_channelsCount == 1)
            {
                _channelsFilterData.Add(new ChannelFilterData(string.Empty, string.Empty));
                return;
            }

            // Assumes the count was already checked by GetFilter, so the dictionary lookup cannot
            // fail.
            foreach (string s in _fullChannelsAbbreviations[_channelsCount])
                _channelsFilterData.Add(new ChannelFilterData(s, string.Empty));

            _splitString = "channelsplit ";
            foreach (var channelFilterData in _channelsFilterData)
            {
                _splitString += "[" + channelFilterData.ChannelAtt + "]";
            }
        }

        private void ApplyCommonFilter()
        {
            _commonFiltersString = string.Empty;

            ICommonFilterCreator commonFilter;  // перебираем все установленные постоянные фильтры

            // The order of the common filters follows the order in the dictionary, which is not
            // guaranteed.
            foreach (var commonKey in _commonFilterKeysValue.Keys)
            {
                if ((commonFilter = _commonFilters.FirstOrDefault(cf => cf.Key == commonKey)) != null)   // фильтр с заданным ключом
                {
                    if (!string.IsNullOrEmpty(_commonFiltersString)) // разделитель
                        _commonFiltersString += ",";
                    // Keys that have no registered creator are skipped without any error.
                    _commonFiltersString += commonFilter.CreateFilter(_commonFilterKeysValue[commonKey]);// добавляем строку фильтра с заданным значением
                }
            }
        }

        // применение канального фильтра с учетом каналов
        private void ApplyChannelsFilter()
        {
            // Keys with no matching creator are ignored.
            var curChannelsFilters = _boolFilters.Where(bf => _channelFiltersKeys.Contains(bf.Key)).ToList();

            foreach (var channelFilterData in _channelsFilterData)
            {
                foreach (var channelsFilter in curChannelsFilters)
                {
                    // Each call changes ChannelAtt, so every channel ends up chained through all
                    // the selected filters.
                    channelFilterData.AddFilterString(channelsFilter);
                }
            }
        }

        private void JoinChannels()
        {
            _joinString = string.Empty;
            // Without a split there is nothing to join, so this must match the early returns in
            // SplitChannels.
            if (_channelsCount <= 1 || _channelFiltersKeys.Count == 0)
                return;

            foreach (var channelFilterData in _channelsFilterData)
                _joinString += "[" + channelFilterData.ChannelAtt + "]";

            var mapString = string.Empty;
            for (int i = 0; i < _channelsCount; i++)
            {
                if (!string.IsNullOrEmpty(mapString))
                    mapString += "|";
                // Input i is the i-th split pad. For 6 channels this gives 0.0-FL|1.0-FR|…|5.0-BR.
                mapString += string.Format("{0}.0-{1}", i, _fullChannelsAbbreviations[_channelsCount][i]);
            }

            var layout = string.Empty;
            if (_channelsCount == 2)
                layout = "stereo";
            else if (_channelsCount == 3)
                layout = "2.1";
            else if (_channelsCount == 6)
                layout = "5.1";
            else if (_channelsCount == 8)
                layout = "7.1";

            // For stereo this ends as " join=inputs=2:map=0.0-FL|1.0-FR:channel_layout=stereo".
            _joinString += string.Format(" join=inputs={0}:map={1}:channel_layout={2}", _channelsCount, mapString, layout);
        }
        #endregion

        /// <summary>
        /// Чистит параметры фильтров. Параметры фильтров НЕ перезатираются при вызове установки параметров.
        /// </summary>
        public void Clear()
        {
            // Only the selections are cleared. Registered creators stay.
            _commonFilterKeysValue.Clear();
            _channelFiltersKeys.Clear();
        }

        /// <summary>
        /// Копирует установленные параметры общих и канальных фильтров
        /// </summary>
        /// <param name="_filterBuilder">Построитель фильтров, из которого копируются параметры</param>
        public void Init(FfmpegFilterBuilder _filterBuilder)
        {
            // воссоздаем список установленных канальных фильтров
            _channelFiltersKeys.Clear();
            foreach (var channelFilterKey in _filterBuilder._channelFiltersKeys)
                AddChannelFilterParameter(channelFilterKey);

            // воссоздаем список установленных общих фильтров
            _commonFilterKeysValue.Clear();
            foreach (var commonFilter in _filterBuilder._commonFilterKeysValue)
                AddCommonFilterParameter(commonFilter.Key, commonFilter.Value);
        }
    }
}
