/*
 * The tests read a document into ElementaryType values, write it back and compare the text, then
 * check date conversion and the writable accessors.
 */
using LitJson;
using RalteNex;
using Xunit;

/// <summary>
/// JSON values: ReadJson turns a document into typed values, the accessors read them, WriteJson
/// writes them back.
/// </summary>
public class ElementaryTypeTests
{
    [Fact]
    public void ReadsADocumentAndWritesItBack()
    {
        // The document mixes a null inside a list, nested and empty arrays and a null member, so
        // all of these must survive the round trip unchanged.
        const string json = "{\"name\":\"Knight\",\"level\":3,\"speed\":1.5,\"boss\":true,\"tags\":[\"a\",null,2],\"map\":{\"x\":1},\"grid\":[[1,[]],3],\"none\":null}";

        var value = ElementaryType.ReadJson(new JsonReader(json));

        Assert.Equal("Knight", value.String("name"));
        Assert.Equal(3, value.Int("level"));
        Assert.Equal(1.5f, value.Float("speed"));
        Assert.True(value.Bool("boss"));
        Assert.Equal(3, value.List("tags").Count);
        Assert.Null(value.List("tags").Object(1));
        Assert.Equal(2, value.List("tags").Int(2));
        // A missing key gives the default passed in.
        Assert.Equal(5, value.Int("missing", 5));
        Assert.Equal(1, value.Dictionary("map").Int("x"));
        Assert.True(value.IsNull("none"));
        var writer = new JsonWriter();
        ElementaryType.WriteJson(value, writer);
        // The written text matches the input exactly, including key order and the forms 3 and 1.5.
        Assert.Equal(json, writer.ToString());
    }

    [Fact]
    public void DatesRoundTripThroughUniversalText()
    {
        var date = new System.DateTime(2020, 1, 2, 3, 4, 5, System.DateTimeKind.Utc);
        var data = new ElementaryDictionary { { "saved", date }, { "bad", "not a date" } };

        // A date is stored as round-trip UTC text with seven fraction digits.
        Assert.Equal("2020-01-02T03:04:05.0000000Z", data.String("saved"));
        Assert.Equal(date, data.DateTime("saved").ToUniversalTime());
        // Text that is not a date, and a missing key, both give DateTime.MinValue.
        Assert.Equal(System.DateTime.MinValue, data.DateTime("bad"));
        Assert.Equal(System.DateTime.MinValue, data.DateTime("missing"));
        // MinValue itself converts to a null value.
        Assert.Null((ElementaryType)System.DateTime.MinValue);
    }

    [Fact]
    public void WritableAccessorsCreateMissingContainers()
    {
        var data = new ElementaryDictionary();

        data.DictionaryW("nodes").ListW("events").Add(7);

        Assert.Equal(7, data.Dictionary("nodes").List("events").Int(0));
        Assert.Equal(1, data.Count());
        // Only the W accessors create containers. The plain Dictionary accessor gives null for a
        // missing key and adds nothing.
        Assert.Null(data.Dictionary("other"));
    }
}
