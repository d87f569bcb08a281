/*
 * Tests for reflection helpers in VelraTro.Security that build objects from text, order
 * properties, convert values and check type relationships. The test types supply the input shapes.
 * Column names and Order values on Reading map incoming keys and positions to properties, and
 * CommandIgnore marks Note to be left out. Records are built either from the shared Pair regex's
 * matches or from a comma-separated line. The only shared state is that read-only regex, so the
 * tests do not depend on each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text.RegularExpressions;
using VelraTro.Security;
using Xunit;

namespace VelraTro.Security.Tests
{
    /// <summary>
    /// Shade is converted both by name and by numeric value: 1 is expected to give Green, the
    /// second member.
    /// </summary>
    public enum Shade
    {
        Red,
        Green
    }

    /// <summary>
    /// IRecord is an empty interface that only Reading implements, so SensorReading reaches it only
    /// through its base class.
    /// </summary>
    public interface IRecord
    {
    }

    public class Reading : IRecord
    {
        /// <summary>
        /// Time is declared first but has Order 3, so the ordering tests expect it last.
        /// </summary>
        [Column("ts", Order = 3)]
        public DateTime Time { get; set; }

        /// <summary>
        /// The first test passes the key as "DEV" and expects Device to be set, so keys are
        /// expected to match the column name regardless of case.
        /// </summary>
        [Column("dev", Order = 0)]
        public string Device { get; set; }

        [CommandIgnore]
        public string Note { get; set; }

        /// <summary>
        /// Level has no column name, so the "level" key must match the property name. It is
        /// nullable, so an empty field leaves it null.
        /// </summary>
        [Column(Order = 1)]
        public int? Level { get; set; }

        [Column(Order = 2)]
        public Shade Shade { get; set; }
    }

    /// <summary>
    /// SensorReading adds nothing and exists only to test lookups through a base type.
    /// </summary>
    public class SensorReading : Reading
    {
    }

    public class TypeExtensionsTests
    {
        /// <summary>
        /// Pair captures a word as the name and the text up to the next semicolon as the value.
        /// </summary>
        private static readonly Regex Pair = new Regex(@"(?<name>\w+)=(?<value>[^;]*)");

        [Fact]
        public void GetOrCreateInstance_FillsARecordFromNameValuePairs()
        {
            // Only the first match is passed in, yet later pairs are expected to be applied too.
            // The unknown color pair is expected to be skipped.
            var reading = (Reading)typeof(Reading).GetOrCreateInstance(Pair.Match("DEV=A1;level=5;SHADE=Green;ts=2026-01-02 03:04:05;color=blue"));

            Assert.Equal("A1", reading.Device);
            Assert.Equal(5, reading.Level);
            Assert.Equal(Shade.Green, reading.Shade);
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), reading.Time);
        }

        [Fact]
        public void GetOrCreateInstance_GivesNullWithoutAKnownPair()
        {
            // Expects null both when nothing matches and when the only pair names no property.
            Assert.Null(typeof(Reading).GetOrCreateInstance(Pair.Match("no pair here")));
            Assert.Null(typeof(Reading).GetOrCreateInstance(Pair.Match("color=blue")));
        }

        [Fact]
        public void GetOrCreateInstance_SetsFieldsByColumnOrder()
        {
            // Fields are expected to fill properties in column order: Device, Level (empty, so
            // null), Shade, Time. Note takes no position.
            var reading = (Reading)typeof(Reading).GetOrCreateInstance("A1,,Red,2026-01-02", ',');

            Assert.Equal("A1", reading.Device);
            Assert.Null(reading.Level);
            Assert.Equal(Shade.Red, reading.Shade);
            Assert.Equal(new DateTime(2026, 1, 2), reading.Time);
            Assert.Null(reading.Note);
        }

        [Fact]
        public void GetOrderProperties_FollowsColumnOrderWithoutIgnoredProperties()
        {
            Assert.Equal(new[] { "Device", "Level", "Shade", "Time" }, typeof(Reading).GetOrderProperties().Select(p => p.Name));
            // Time carries a Column attribute and is declared before Device, yet Device is
            // expected, so the search follows column order.
            Assert.Equal("Device", typeof(Reading).Property<ColumnAttribute>().Name);
            Assert.Null(typeof(Reading).Property<CommandIgnoreAttribute>());
        }

        [Fact]
        public void ChangeType_ConvertsByTargetType()
        {
            var guid = Guid.NewGuid();
            var plain = new object();

            // Whitespace converted to int? is expected to give null, while an empty string
            // converted to int gives 0.
            Assert.Null(" ".ChangeType(typeof(int?)));
            Assert.Equal(5, "5".ChangeType(typeof(int?)));
            Assert.Equal(Shade.Red, "Red".ChangeType(typeof(Shade)));
            Assert.Equal(Shade.Green, 1.ChangeType(typeof(Shade)));
            Assert.Equal(guid, guid.ToString().ChangeType(typeof(Guid)));
            Assert.Equal(new Version(1, 2, 3), "1.2.3".ChangeType(typeof(Version)));
            Assert.Equal(12L, "12".ChangeType(typeof(long)));
            // An object with no conversion path is expected back as the same reference.
            Assert.Same(plain, plain.ChangeType(typeof(int)));
            Assert.Equal(0, "".ChangeType<int>());
            Assert.Equal(7, "7".ChangeType<int>());
        }

        [Fact]
        public void IsEnumerable_LeavesOutStrings()
        {
            Assert.True(typeof(List<int>).IsImplemented<IEnumerable>());
            Assert.True(typeof(List<int>).IsEnumerable());
            // string implements IEnumerable but is expected to be left out.
            Assert.False(typeof(string).IsEnumerable());
        }

        [Fact]
        public void GetGenericTypeArguments_ReadsTheElementType()
        {
            Assert.Equal(new[] { typeof(int) }, typeof(List<int>).GetGenericTypeArguments());
            Assert.Equal(new[] { typeof(int) }, typeof(int[]).GetGenericTypeArguments());
            // A non-generic enumerable is expected to give an empty array, while a non-enumerable
            // is expected to give null.
            Assert.Empty(typeof(ArrayList).GetGenericTypeArguments());
            Assert.Null(typeof(string).GetGenericTypeArguments());
        }

        [Fact]
        public void AssignableToTypeName_MatchesBaseClassesAndInterfaces()
        {
            // The out argument is expected to receive the matching base type.
            Assert.True(typeof(SensorReading).AssignableToTypeName(typeof(Reading).FullName, false, out var match));
            Assert.Equal(typeof(Reading), match);
            // The flag is expected to allow interface matches; without it, only the class chain is
            // searched.
            Assert.True(typeof(SensorReading).AssignableToTypeName(typeof(IRecord).FullName, true));
            Assert.False(typeof(SensorReading).AssignableToTypeName(typeof(IRecord).FullName, false));
        }

        [Fact]
        public void ImplementInterface_LooksThroughBaseTypes()
        {
            Assert.True(typeof(SensorReading).ImplementInterface(typeof(IRecord)));
            Assert.True(typeof(List<int>).ImplementInterface(typeof(IEnumerable)));
            Assert.False(typeof(SensorReading).ImplementInterface(typeof(IDisposable)));
        }
    }
}
