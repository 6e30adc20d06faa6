-- Saved progress: the schema and the seed rows, run once when the database file does not exist yet.
CREATE TABLE cars (
    carId TEXT PRIMARY KEY,
    carStars INTEGER NOT NULL,
    isSelected TEXT NOT NULL
);

CREATE TABLE tracks (
    trackid TEXT PRIMARY KEY,
    besttime TEXT NOT NULL,
    playertime TEXT NOT NULL,
    rank INTEGER NOT NULL,
    trackstars INTEGER NOT NULL
);

INSERT INTO cars (carId, carStars, isSelected) VALUES ('Car1', 0, 'true');
INSERT INTO cars (carId, carStars, isSelected) VALUES ('Car2', 3, 'false');
INSERT INTO cars (carId, carStars, isSelected) VALUES ('Car3', 6, 'false');

INSERT INTO tracks (trackid, besttime, playertime, rank, trackstars) VALUES ('Track1', '00,30,0', 'none', 99, 0);
