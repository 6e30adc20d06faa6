using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Saved progress in one SQLite file under Application.persistentDataPath: the cars, the selected
/// car, and each track's stars, best rank and best time. A missing file is made from database.sql.
/// </summary>
public class dbManager
{

    string connectionString;

    public dbManager()
    {
        string path = Path.Combine(Application.persistentDataPath, "progress.db");
        connectionString = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString();

        if (!File.Exists(path))
        {
            using (StreamReader schema = new StreamReader(typeof(dbManager).Assembly.GetManifestResourceStream("database.sql")))
            {
                execute(schema.ReadToEnd());
            }
        }
    }

    /// <summary>
    /// The car whose isSelected is "true", or null when there is none.
    /// </summary>
    public CarClass getSelectedCar()
    {
        return readCar("SELECT carId, carStars, isSelected FROM cars WHERE isSelected = 'true'", null);
    }

    /// <summary>
    /// That car becomes the only selected one.
    /// </summary>
    public void selectCar(string id)
    {
        execute("UPDATE cars SET isSelected = CASE WHEN carId = $id THEN 'true' ELSE 'false' END", id);
    }

    public CarClass getCarByID(string id)
    {
        return readCar("SELECT carId, carStars, isSelected FROM cars WHERE carId = $id", id);
    }

    /// <summary>
    /// The stars of all tracks together.
    /// </summary>
    public int getTotalScore()
    {
        using (SqliteConnection connection = open())
        using (SqliteCommand command = prepare(connection, "SELECT COALESCE(SUM(trackstars), 0) FROM tracks", null))
        {
            return System.Convert.ToInt32(command.ExecuteScalar());
        }
    }

    /// <summary>
    /// The track stored under that scene name, or null when there is none.
    /// </summary>
    public TrackClass getTrackDataByID(string trackid)
    {
        using (SqliteConnection connection = open())
        using (SqliteCommand command = prepare(connection, "SELECT trackid, besttime, playertime, rank, trackstars FROM tracks WHERE trackid = $id", trackid))
        using (SqliteDataReader reader = command.ExecuteReader())
        {
            if (!reader.Read())
            {
                return null;
            }
            TrackClass track = new TrackClass();
            track.trackid = reader.GetString(0);
            track.besttime = reader.GetString(1);
            track.playertime = reader.GetString(2);
            track.rank = reader.GetInt32(3);
            track.trackstars = reader.GetInt32(4);
            return track;
        }
    }

    public void updateRank(string trackid, int rank)
    {
        execute("UPDATE tracks SET rank = $value WHERE trackid = $id", trackid, rank);
    }

    public void updateStars(string trackid, int stars)
    {
        execute("UPDATE tracks SET trackstars = $value WHERE trackid = $id", trackid, stars);
    }

    /// <summary>
    /// The time is stored as "mm,ss,t".
    /// </summary>
    public void updatePlayerTime(string trackid, string time)
    {
        execute("UPDATE tracks SET playertime = $value WHERE trackid = $id", trackid, time);
    }

    CarClass readCar(string sql, string id)
    {
        using (SqliteConnection connection = open())
        using (SqliteCommand command = prepare(connection, sql, id))
        using (SqliteDataReader reader = command.ExecuteReader())
        {
            if (!reader.Read())
            {
                return null;
            }
            CarClass car = new CarClass();
            car.carId = reader.GetString(0);
            car.carStars = reader.GetInt32(1);
            car.isSelected = reader.GetString(2);
            return car;
        }
    }

    void execute(string sql, string id = null, object value = null)
    {
        using (SqliteConnection connection = open())
        using (SqliteCommand command = prepare(connection, sql, id, value))
        {
            command.ExecuteNonQuery();
        }
    }

    SqliteConnection open()
    {
        SqliteConnection connection = new SqliteConnection(connectionString);
        connection.Open();
        return connection;
    }

    /// <summary>
    /// Values go in as the parameters $id and $value.
    /// </summary>
    SqliteCommand prepare(SqliteConnection connection, string sql, string id, object value = null)
    {
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        if (id != null)
        {
            command.Parameters.AddWithValue("$id", id);
        }
        if (value != null)
        {
            command.Parameters.AddWithValue("$value", value);
        }
        return command;
    }
}
