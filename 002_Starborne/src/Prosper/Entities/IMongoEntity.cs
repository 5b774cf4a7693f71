/*
 * An entity with a settable Id of key type TKey.
 */
namespace Prosper.Entities {
	public interface IMongoEntity<TKey> {
		TKey Id { get; set; }
	}
}
