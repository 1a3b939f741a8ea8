/*
 * Checks that JsonModel deserializes parsed JSON into models, lists, nested lists, enums and
 * mapped types, and that it serializes a model into a Dynamic. It then checks that Storage
 * round-trips nested values while keeping int, long and double apart.
 */
using System.Collections.Generic;
using System.IO;
using Velleza;
using Xunit;

namespace Tests
{
	public class JsonTests
	{
		public enum Kind { One = 1, Two = 2 }

		public class Item : JsonModel
		{
			public int Id;
			public Kind Kind;

			/// <summary>
			/// Reads "id" with ToInt and converts "kind" through the generic enum path; the
			/// {"id":7} case shows that an absent kind key does not stop Id from being read.
			/// </summary>
			public override void Deserialize(object json) {
				Id = json.ToInt("id");
				Kind = Deserialize<Kind>(json.ToObject("kind"));
			}
		}

		public class Shape : JsonModel { }
		public class Circle : Shape { }

		[Fact]
		public void DeserializesModelsListsNestedListsMappedTypesAndEnums() {
			var nested = Deserialize<List<List<Item>>>("[[{\"id\":1,\"kind\":2}],[]]");
			Assert.Equal(1, nested[0][0].Id);
			Assert.Equal(Kind.Two, nested[0][0].Kind);
			Assert.Empty(nested[1]);
			Assert.Equal(new[] { "a", "b" }, Deserialize<List<string>>("[\"a\",\"b\"]"));
			Assert.Equal(new[] { 1L, 2L }, Deserialize<List<long>>("[1,2]"));
			Assert.Equal(7, Deserialize<Item>("{\"id\":7}").Id);
			Assert.Equal(9.99f, Deserialize<global::Calrario.Model.OfferModel>("{\"fakeprice\":9.99}").FakeChip);
			Assert.Null(JsonModel.Deserialize<Item>(null));
			// MapType is global, so from here on any Shape is created as a Circle.
			JsonModel.MapType(typeof(Shape), typeof(Circle));
			Assert.IsType<Circle>(Deserialize<Shape>("{}"));

			var data = (Dynamic)JsonModel.Serialize(new Item { Id = 3, Kind = Kind.One });
			Assert.Equal(3, data["Id"]);
			// Serialize keys entries by field name and keeps the enum value rather than its
			// number.
			Assert.Equal(Kind.One, data["Kind"]);
			Assert.Null(JsonModel.Serialize(null));
		}

		static T Deserialize<T>(string text) => JsonModel.Deserialize<T>(Json.parse(text));

		[Fact]
		public void StorageKeepsNestedDynamicsAndNumberKinds() {
			// A random folder under the temp path keeps the saved files apart from other runs.
			Storage.Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Storage.Save("league/ranks", new Dynamic { { "me", new Dynamic { { "rank", 3 } } }, { "id", 5000000000L }, { "rem", 0.5 }, { "divs", new List<object> { "a" } } });
			var back = Storage.Load<Dynamic>("league/ranks");
			Assert.Equal(3, back.ToDynamic("me")["rank"]);
			// 5000000000 exceeds int range and must come back as long, while rank 3 comes back as
			// int.
			Assert.Equal(5000000000L, back["id"]);
			Assert.Equal(0.5, back["rem"]);
			Assert.Equal(new List<object> { "a" }, back["divs"]);

			Storage.Save("fps", 60);
			Assert.Equal(60, Storage.Load("fps", 0));
			Storage.Delete("fps");
			// After Delete, the default passed to Load is returned.
			Assert.Equal(-1, Storage.Load("fps", -1));
			Assert.Null(Storage.Load<string>("key", null));
			Storage.Delete("league/ranks");
		}
	}
}
