/*
 * Saves and restores the game as a flat byte stream in one of four slot files under the user's
 * application data folder. SaveGame writes every SaveIdentity not marked Forget, then the player's
 * transform, camera rotation, arsenal and health; InternalLoadGame reads the same fields back in
 * the same order, so the two methods must change together. LoadGame only sets LoadOnLoadScene and
 * reloads the active scene, after which GameSaver.Start sees the flag and calls InternalLoadGame.
 * SelectedSaveIndex picks the slot, and EnsureFiles creates slots 1 to 4 as empty files before the
 * first scene loads.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using File = System.IO.File;
using Object = UnityEngine.Object;

public static class GameSaves {
    /// <summary>
    /// Ends in a separator, so a slot name can be appended directly.
    /// </summary>
    private static readonly string SavePath = $@"{System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)}\.fragmentsofcrux\saves\";
    /// <summary>
    /// EnsureFiles only creates slots 1 to 4, so any other value names a file it never creates.
    /// </summary>
    public static int SelectedSaveIndex = 1;
    private static  string SelectedSave => $"{SavePath}game{SelectedSaveIndex}";
    /// <summary>
    /// Set by LoadGame, read by GameSaver.Start and cleared by InternalLoadGame.
    /// </summary>
    public static bool LoadOnLoadScene;
    public static bool Load;
    
    /// <summary>
    /// Reading past the end of the file gives 255 per byte, because FileStream.ReadByte returns -1
    /// there and the cast wraps it.
    /// </summary>
    private class ReadStream {
        private readonly FileStream _stream;

        public ReadStream(string file)
            => _stream = File.OpenRead(file);

        public void Close()
            => _stream.Close();
        
        public byte ReadByte()
            => (byte)_stream.ReadByte();

        /// <summary>
        /// Always returns exactly numberOfBytes bytes; any bytes past the end of the file come back
        /// as 255.
        /// </summary>
        public byte[] ReadBytes(int numberOfBytes) {
            var bytes = new List<byte>();
            for (var i = 0; i < numberOfBytes; i++) 
                bytes.Add((byte)_stream.ReadByte());

            return bytes.ToArray();
        }
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void EnsureFiles() {
        // Runs before the first scene loads, so every slot already exists when InternalLoadGame
        // measures it with FileInfo.
        if(!Directory.Exists(SavePath))
            Directory.CreateDirectory(SavePath);
        // i runs 1 to 4, giving game1 to game4; the stream from File.Create is disposed at once,
        // leaving an empty closed file.
        for (var i = 1; i < 5; i++) {
            var path = $@"{SavePath}game{i}";
            if(!File.Exists(path))
                File.Create(path).Dispose();
        }

        if (!Load) return;
        Load = false;
    }

    [RuntimeInitializeOnLoadMethod]
    public static void EnsureSave() {

    }

    public static void SaveGame() {
        var data = new List<byte>();

        var allObjects = Object.FindObjectsOfType<SaveIdentity>();
        foreach (var saveIdentity in allObjects) {
            if (saveIdentity.Forget)
                continue;

            // Each object record is preceded by a 1 byte; the 0 written after the loop ends the
            // list.
            data.Add(1);
            data.AddRange(SerializeObject(saveIdentity));
        }
        
        data.Add(0);//Objects finish

        // Without a Player-tagged object the transform reads below throw, and nothing is written
        // because the file is written only at the end.
        var player = GameObject.FindGameObjectWithTag("Player");
        // Marker before the player block; InternalLoadGame reads it and does not check its value.
        data.Add(byte.MaxValue);
        
        // BitConverter writes each float as 4 bytes in machine byte order: 12 bytes for position,
        // then 16 for rotation.
        data.AddRange(System.BitConverter.GetBytes(player.transform.position.x));
        data.AddRange(System.BitConverter.GetBytes(player.transform.position.y));
        data.AddRange(System.BitConverter.GetBytes(player.transform.position.z));
        
        data.AddRange(System.BitConverter.GetBytes(player.transform.rotation.x));
        data.AddRange(System.BitConverter.GetBytes(player.transform.rotation.y));
        data.AddRange(System.BitConverter.GetBytes(player.transform.rotation.z));
        data.AddRange(System.BitConverter.GetBytes(player.transform.rotation.w));
        
        // World rotation of the first Camera under the player, 16 more bytes.
        data.AddRange(System.BitConverter.GetBytes(player.GetComponentInChildren<Camera>().transform.rotation.x));
        data.AddRange(System.BitConverter.GetBytes(player.GetComponentInChildren<Camera>().transform.rotation.y));
        data.AddRange(System.BitConverter.GetBytes(player.GetComponentInChildren<Camera>().transform.rotation.z));
        data.AddRange(System.BitConverter.GetBytes(player.GetComponentInChildren<Camera>().transform.rotation.w));

        // Each weapon is a 1 byte, its type as one byte, then Ammo, AmmoLeft and MaxRounds, which
        // loading reads back as 4-byte ints.
        foreach (var weapon in player.GetComponent<UserCombat>().Arsenal) {
            data.Add(1);

            // The cast keeps only the low byte of the enum value.
            data.Add((byte)weapon.WeaponType);
            data.AddRange(System.BitConverter.GetBytes(weapon.Ammo));
            data.AddRange(System.BitConverter.GetBytes(weapon.AmmoLeft));
            data.AddRange(System.BitConverter.GetBytes(weapon.MaxRounds));
        }
        
        data.Add(0);//Weapons finish

        // MaxHealth, _health, MaxArmor and Armor, each read back as a 4-byte float.
        var health = player.GetComponent<EntityHealth>();
        data.AddRange(System.BitConverter.GetBytes(health.MaxHealth));
        data.AddRange(System.BitConverter.GetBytes(health._health));
        
        data.AddRange(System.BitConverter.GetBytes(health.MaxArmor));
        data.AddRange(System.BitConverter.GetBytes(health.Armor));
        
        // Two trailing bytes that InternalLoadGame never reads.
        data.Add(0);
        data.Add(0);

        // Replaces the whole slot file in one write.
        File.WriteAllBytes(SelectedSave, data.ToArray());
        Debug.Log("Save complete");
    }

    /// <summary>
    /// Record layout: template id byte, 12 bytes of world position, 16 of world rotation, a 1 or 0
    /// health flag, then MaxHealth and _health only when the flag is 1; with 4-byte floats a record
    /// is 30 bytes without health and 38 with it.
    /// </summary>
    private static IEnumerable<byte> SerializeObject(SaveIdentity saveIdentity) {
        var objectTransform = saveIdentity.transform;
        var worldPosition = objectTransform.position;
        var worldRotation = objectTransform.rotation;

        var data = new List<byte> {
            //identifier
            saveIdentity.TemplateId,

            //Transform
            //position
        };
        data.AddRange(System.BitConverter.GetBytes(worldPosition.x));
        data.AddRange(System.BitConverter.GetBytes(worldPosition.y));
        data.AddRange(System.BitConverter.GetBytes(worldPosition.z));
        
        //Rotation
        data.AddRange(System.BitConverter.GetBytes(worldRotation.x));
        data.AddRange(System.BitConverter.GetBytes(worldRotation.y));
        data.AddRange(System.BitConverter.GetBytes(worldRotation.z));
        data.AddRange(System.BitConverter.GetBytes(worldRotation.w));

        var health = saveIdentity.GetComponent<EntityHealth>();
        data.Add((byte)(health == null ? 0 : 1));
        if (health != null) {
            data.AddRange(System.BitConverter.GetBytes(health.MaxHealth));
            data.AddRange(System.BitConverter.GetBytes(health._health));
        }

        return data.ToArray();
    }

    /// <summary>
    /// Only sets the flag and reloads the current scene through LoadingScreen; the file is read
    /// later, from GameSaver.Start.
    /// </summary>
    public static void LoadGame() {
        LoadOnLoadScene = true;
        LoadingScreen.ToggleSceneSwitch(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Applies the selected slot in SaveGame's layout. It runs from GameSaver.Start, which may come
    /// before the player's own Start, so it only writes fields and transforms that Start keeps.
    /// An empty slot leaves the scene as it is.
    /// </summary>
    public static void InternalLoadGame() {
        LoadOnLoadScene = false;
        // The flag is already off here, so it stays off even if the reading below throws.
        if (new FileInfo(SelectedSave).Length == 0)
            return;

        var stream = new ReadStream(SelectedSave);
        // Every local reader advances the same stream, and C# evaluates arguments left to right,
        // so the x, y, z, w fields come back in the order SaveGame wrote them.
        float ReadFloat() => System.BitConverter.ToSingle(stream.ReadBytes(4), 0);
        int ReadInt() => System.BitConverter.ToInt32(stream.ReadBytes(4), 0);
        Vector3 ReadPosition() => new Vector3(ReadFloat(), ReadFloat(), ReadFloat());
        Quaternion ReadRotation() => new Quaternion(ReadFloat(), ReadFloat(), ReadFloat(), ReadFloat());

        // The saved objects take the place of the ones the reloaded scene placed.
        foreach (var saveIdentity in Object.FindObjectsOfType<SaveIdentity>()) {
            // Forget objects stay in the scene, just as SaveGame skipped them.
            if (!saveIdentity.Forget)
                Object.Destroy(saveIdentity.gameObject);
        }

        // Read once before the loop, because each access to GameSaver.Templates rebuilds the
        // dictionary.
        var templates = GameSaver.Templates;
        // A 0 ends the object list; end of file reads as 255 and also ends it.
        while (stream.ReadByte() == 1) {
            // Throws KeyNotFoundException if this scene's GameSaver has no template with the saved
            // id.
            var template = templates[stream.ReadByte()];
            // The position is read before the rotation, the same order SaveGame uses.
            var loaded = Object.Instantiate(template, ReadPosition(), ReadRotation());
            if (stream.ReadByte() == 1) {
                var health = loaded.GetComponent<EntityHealth>();
                health.MaxHealth = ReadFloat();
                health._health = ReadFloat();
            }
        }

        stream.ReadByte();//Player block marker
        var player = GameObject.FindGameObjectWithTag("Player");
        // Position, body rotation, then camera rotation, as written.
        player.transform.position = ReadPosition();
        player.transform.rotation = ReadRotation();
        player.GetComponentInChildren<Camera>().transform.rotation = ReadRotation();

        var combat = player.GetComponent<UserCombat>();
        // Passing true includes inactive children, so weapons that are not enabled can still be
        // matched.
        var weapons = player.GetComponentsInChildren<Weapon>(true);
        // The arsenal is rebuilt in saved order from the weapons that are already on the player.
        combat.Arsenal.Clear();
        while (stream.ReadByte() == 1) {
            var weaponType = (Weapon.WeaponEnum)stream.ReadByte();
            // First throws InvalidOperationException if the player has no Weapon of the saved
            // type.
            var weapon = weapons.First(w => w.WeaponType == weaponType);
            weapon.Ammo = ReadInt();
            weapon.AmmoLeft = ReadInt();
            weapon.MaxRounds = ReadInt();
            combat.Arsenal.Add(weapon);
        }

        var playerHealth = player.GetComponent<EntityHealth>();
        playerHealth.MaxHealth = ReadFloat();
        playerHealth._health = ReadFloat();
        playerHealth.MaxArmor = ReadFloat();
        playerHealth.Armor = ReadFloat();
        stream.Close();
    }
}
