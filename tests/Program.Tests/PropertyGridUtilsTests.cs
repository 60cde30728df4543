/*
 * Checks the property-grid helpers against an options object and a small test class.
 * PropDispNameWrapper exposes an object's properties with localized names, categories, order,
 * editors and read-only flags. The type converters map between stored values and texts by asking
 * the edited object found through the context's Instance, which may be a wrapper, an array of
 * wrappers or the object itself. Speakers plays that edited object, keeping indices into a shared
 * IndexedNamesStore, and Context pairs an instance with one of Speakers' property descriptors.
 * DropDownHost records the control an editor drops down.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using PropertyGridUtils;
using UserProfile;
using Xunit;

public class PropertyGridUtilsTests
{
    [Fact]
    public void WrapperGivesLocalizedNamesCategoriesOrderEditorsAndBoolTexts()
    {
        var options = new Options();
        var wrapper = new PropDispNameWrapper(options);
        var props = wrapper.GetProperties().Cast<PropertyDescriptor>().ToList();

        // The first two properties are compared without regard to order; the other five must come
        // in exactly this order.
        Assert.Equal(new[] { "Максимум записей (тыс.)", "Дней хранения журнала аудита" }.OrderBy(n => n), props.Take(2).Select(p => p.DisplayName).OrderBy(n => n));
        Assert.Equal(new[] { "Приоритет прокрутки списка записей", "Путь к факс-ридеру", "Аргументы факс-ридера (режим 1)",
            "Аргументы факс-ридера (режим 2)", "Многоканальный вывод" }, props.Skip(2).Select(p => p.DisplayName));
        // UseTranscriberWord is left out of the wrapper's list, yet below it is still described
        // through MyPropDesc.
        Assert.DoesNotContain(props, p => p.Name == "UseTranscriberWord");
        Assert.Equal("Выбор", wrapper.GetProperties()["WavDevsOutput"].Category);

        var days = wrapper.GetProperties()["DaysToStoreAuditLog"];
        Assert.IsType<SbTrackBarEditor>(days.GetEditor(typeof(System.Drawing.Design.UITypeEditor)));
        // Setting through the wrapper's descriptor writes to the wrapped options object.
        days.SetValue(wrapper, 45);
        Assert.Equal(45, options.DaysToStoreAuditLog);
        Assert.False(days.IsReadOnly);
        // The descriptor fetched earlier sees the change, so the flag is not fixed when
        // descriptors are handed out.
        wrapper.SetPropertyDescriptorReadOnly("DaysToStoreAuditLog", true);
        Assert.True(days.IsReadOnly);

        var useWord = new MyPropDesc(TypeDescriptor.GetProperties(typeof(Options))["UseTranscriberWord"]);
        Assert.Equal("Использовать транскрибер в Word", useWord.DisplayName);
        Assert.Equal("Включено", useWord.Converter.ConvertToString(true));
        Assert.Equal(false, useWord.Converter.ConvertFromString("Выключено"));
        // The category text is prefixed by as many zero-width spaces as its order number (here 3)
        // and is otherwise unchanged.
        Assert.Equal("Пять", new DisplayCategoryAttribute("Пять", 3).ToString().TrimStart('\u200B'));
        Assert.Equal(3, new DisplayCategoryAttribute("Пять", 3).ToString().Count(c => c == '\u200B'));
    }

    [Fact]
    public void IndexedTextTypeConverterConvertsIndexToTextAndBackForEverySelectedObject()
    {
        var names = new IndexedNamesStore();
        var first = new Speakers(names, "Иванов", "Петров", "Сидоров");
        var second = new Speakers(names, "Петров", "Сидоров");
        var converter = new IndexedTextTypeConverter();
        // The three names added first sit at indices 0, 1 and 2, so index 1 becomes the second
        // name and the third name turns back into 2.
        var one = new Context(new PropDispNameWrapper(first), "Speaker");

        Assert.Equal("Петров", converter.ConvertTo(one, null, 1, typeof(string)));
        Assert.Equal(2, converter.ConvertFrom(one, null, "Сидоров"));
        Assert.Equal(new object[] { 0, 1, 2 }, converter.GetStandardValues(one).Cast<object>());

        // Both objects share the store, so the second one's names keep indices 1 and 2. With both
        // selected, index 0, which only the first object offers, drops out.
        var both = new Context(new[] { new PropDispNameWrapper(first), new PropDispNameWrapper(second) }, "Speaker");
        Assert.Equal(new object[] { 1, 2 }, converter.GetStandardValues(both).Cast<object>());

        // An array holding a bare Speakers next to a wrapper is refused with an
        // ApplicationException.
        var wrong = new Context(new object[] { new PropDispNameWrapper(first), first }, "Speaker");
        Assert.Equal("Неверный тип элемента массива", Assert.Throws<ApplicationException>(() => converter.GetStandardValues(wrong)).Message);
    }

    [Fact]
    public void EnumTypeConverterShowsMemberTextsAndOffersTheProvidersValues()
    {
        var converter = new EnumTypeConverter();
        var context = new Context(new PropDispNameWrapper(new Speakers(new IndexedNamesStore(), "Иванов")), "Enabled");

        // Enum members are shown by their texts, and a text that names no member throws instead of
        // converting.
        Assert.Equal("Включено", converter.ConvertTo(context, null, BoolValues.BoolEnable, typeof(string)));
        Assert.Equal(BoolValues.BoolDisable, converter.ConvertFrom(context, null, "Выключено"));
        Assert.Throws<ApplicationException>(() => converter.ConvertFrom(context, null, "Да"));
        // Offered values come from the provider's GetEnabledValues: with one name only BoolEnable,
        // and with no names it returns null, so every BoolValues member is offered.
        Assert.Equal(new object[] { BoolValues.BoolEnable }, converter.GetStandardValues(context).Cast<object>());
        Assert.Equal(Enum.GetValues(typeof(BoolValues)).Cast<object>(), converter.GetStandardValues(new Context(new PropDispNameWrapper(new Speakers(new IndexedNamesStore())), "Enabled")).Cast<object>());
    }

    [Fact]
    public void VoltageAndProgressEditorsWorkOnTheValueNowEdited()
    {
        var host = new DropDownHost();
        var editor = new SbVoltageEditor();
        var second = new MyVoltage { Voltage = 5000 };
        // Two edits in a row: the dropped-down control must show the second value, not the one
        // from the first call.
        editor.EditValue(null, host, new MyVoltage { Voltage = 12000 });
        editor.EditValue(null, host, second);
        Assert.Same(second, ((UCVoltageSimple)host.Shown).Voltage);

        var speakers = new Speakers(new IndexedNamesStore());
        // Here the instance is the Speakers object itself, not a wrapper.
        var progress = new MyProgressTrackValueTypeConverter().ConvertFrom(new Context(speakers, "Progress"), null, "42");
        // The text updates the existing progress object in place and returns that same object.
        Assert.Same(speakers.Progress, progress);
        Assert.Equal(42, speakers.Progress.Value);
    }

    /// <summary>An edited object as a program hands it to the grid: speakers by index in a shared store.</summary>
    public class Speakers : IIndexedTextProvider, IEnumInfoProvider
    {
        private readonly IndexedNamesStore _Names;
        private readonly object[] _Values;

        public Speakers(IndexedNamesStore names, params string[] speakers)
        {
            _Names = names;
            // The offered values are the store's indices for the given names, so objects built on
            // one store share indices.
            _Values = names.GetValues(speakers);
        }

        [TypeConverter(typeof(IndexedTextTypeConverter))]
        public int Speaker { get; set; }

        public BoolValues Enabled { get; set; }

        public MyProgressTrackValue Progress { get; } = new MyProgressTrackValue();

        public string this[int index] => _Names[index];
        public int IndexOf(string text) => _Names.IndexOf(text);
        public object[] GetStandardValues() => _Values;
        /// <summary>
        /// Null when no names were given, which makes the enum converter offer every member.
        /// </summary>
        public ICollection GetEnabledValues(string propertyName) => _Values.Length > 0 ? new[] { BoolValues.BoolEnable } : null;
    }

    /// <summary>The grid's drop-down service: keeps the control it is asked to show.</summary>
    private class DropDownHost : IServiceProvider, System.Windows.Forms.Design.IWindowsFormsEditorService
    {
        public System.Windows.Forms.Control Shown;
        /// <summary>
        /// Returns itself for every service type, so an editor asking for its editor service gets
        /// this host.
        /// </summary>
        public object GetService(Type serviceType) => this;
        /// <summary>
        /// Only records the control and returns; nothing is shown.
        /// </summary>
        public void DropDownControl(System.Windows.Forms.Control control) => Shown = control;
        public void CloseDropDown() { }
        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form dialog) => System.Windows.Forms.DialogResult.OK;
    }

    private class Context : ITypeDescriptorContext
    {
        public Context(object instance, string property)
        {
            Instance = instance;
            // The descriptor always comes from Speakers whatever instance is passed, so attributes
            // such as the converter on Speaker are found.
            PropertyDescriptor = TypeDescriptor.GetProperties(typeof(Speakers))[property];
        }

        public object Instance { get; }
        public PropertyDescriptor PropertyDescriptor { get; }
        public IContainer Container => null;
        public object GetService(Type serviceType) => null;
        public void OnComponentChanged() { }
        public bool OnComponentChanging() => true;
    }
}
