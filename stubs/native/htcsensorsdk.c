/* Stand-in for HTCSensorSDK.dll, the G-sensor of the device (HTCSensorOpen, HTCSensorGetDataOutput,
 * HTCSensorClose).  The device lies still, face up: no tilt, gravity straight down the Z axis.
 * The reading is SENSORDATA as SensorSession reads it: three int16 tilt values (X, Y, Z), one
 * int16 unused, then the two int32 angles and one int32 unused, 20 bytes. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define SENSOR_TILT 1

struct sensor_data {
    int16_t tilt_x, tilt_y, tilt_z, unused1;
    int32_t angle_y, angle_x, unused2;
};

struct sensor {
    int kind;
};

void *HTCSensorOpen(int kind) {
    struct sensor *s;
    if (kind != SENSOR_TILT)
        return NULL;
    s = calloc(1, sizeof *s);
    s->kind = kind;
    return s;
}

void HTCSensorClose(void *sensor) {
    free(sensor);
}

/* Returns 0 with the reading, or 1 for no sensor. */
intptr_t HTCSensorGetDataOutput(void *sensor, struct sensor_data *data) {
    if (!sensor)
        return 1;
    memset(data, 0, sizeof *data);
    data->tilt_z = -1000;
    return 0;
}
