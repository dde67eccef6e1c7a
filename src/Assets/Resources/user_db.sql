CREATE TABLE tbl_settings (lic TEXT, userkey TEXT, timing INTEGER, groups INTEGER, favourites TEXT,
    owntime1 TEXT, owntime2 TEXT, owntime3 TEXT, owntime4 TEXT, owntime5 TEXT, owntime6 TEXT, owntime7 TEXT, owntime8 TEXT,
    owntimes INTEGER, firsttime INTEGER, language INTEGER, random INTEGER, volume INTEGER, pgmstate INTEGER, randompos INTEGER,
    timing_start TEXT, timing_end TEXT, timing_mask INTEGER, nextview INTEGER);
INSERT INTO tbl_settings VALUES ('nolic', 'nokey', 60, 1, '', '', '', '', '', '', '', '', '', 0, 1, 2, 2, 1000, 0, 0, '8.00', '17.00', 31, 0);
CREATE TABLE tbl_views (timestamp INTEGER, video INTEGER, status INTEGER);
CREATE TABLE tbl_srt (video INTEGER, language INTEGER, begin_time INTEGER, end_time INTEGER, subtitle TEXT);
